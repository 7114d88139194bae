/*
 * Picks a random subset of skill ids from the arguments and queues a skill command for each one.
 * argList[0] says how many to pick, and the remaining non-zero entries are the candidates.
 * Shuffling uses the battle's internal random source.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Library;
namespace Mana.Model.Battle.Command
{
	public class RandomSkillExecuteSkillCommand : SubSkillLogicCommandBase
	{
		public RandomSkillExecuteSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			// With an empty argument list this gives 0, so no skill is queued.
			int num = this._subSkill.argList.FirstOrDefault<int>();
			List<int> second = (from skillId in this._subSkill.argList.Skip(1)
			where skillId != 0
			select skillId).ToList<int>();
			ListUtil.Shuffle<int>(second, this._battleInfo.InternalRandom);
			// Take caps at the candidate count: args [2, 10, 0, 11, 12] give candidates 10, 11 and
			// 12, and the first two after the shuffle are queued.
			List<int> list = (from n in second
			select n).Take(num).ToList<int>();
			Queue<ILogicCommand> queue = new Queue<ILogicCommand>();
			int i = 0;
			int count = list.Count;
			while (i < count)
			{
				ILogicCommand item = new SkillLogicCommand(new SkillCommandBuildInfo(this._commandSource, this._battleInfo, this._battleTargetInfo, (uint)list[i], 0u, null, null));
				queue.Enqueue(item);
				i++;
			}
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(this._subSkillTargetInfo, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, queue, false);
		}
	}
}

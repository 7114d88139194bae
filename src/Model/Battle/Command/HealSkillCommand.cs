/*
 * Heals the sub-skill's targets by one random amount drawn from the range in the first two
 * arguments. The healing is done by a queued multi-target heal command, and the returned result
 * data carries zero values.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
namespace Mana.Model.Battle.Command
{
	public class HealSkillCommand : SubSkillLogicCommandBase
	{
		private const int _MIN_HEAL_VALUE_INDEX = 0;

		private const int _MAX_HEAL_VALUE_INDEX = 1;

		public HealSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			// The +1 makes argList[1] itself a possible roll when Next treats its upper bound as
			// exclusive, so args 3 and 5 give 3, 4 or 5; one roll is shared by every target.
			uint num = (uint)this._battleInfo.InternalRandom.Next(this._subSkill.argList[0], this._subSkill.argList[1] + 1);
			Queue<ILogicCommand> queue = new Queue<ILogicCommand>();
			HealMultiCommandBuildInfo commandBuildInfo = new HealMultiCommandBuildInfo(this._commandSource, this._battleInfo, this._subSkillTargetInfo, this._battleLogData, num, num, true);
			queue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(this._subSkillTargetInfo, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, queue, false);
		}
	}
}

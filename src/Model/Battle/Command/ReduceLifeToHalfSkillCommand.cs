/*
 * Halves life on the sub-skill's targets by queuing a life-change command with a 0.5 coefficient
 * and no callback. The returned result data carries zero values.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	public class ReduceLifeToHalfSkillCommand : SubSkillLogicCommandBase
	{
		public ReduceLifeToHalfSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			Queue<ILogicCommand> queue = new Queue<ILogicCommand>();
			ChangeLifeCommandBuildInfo commandBuildInfo = new ChangeLifeCommandBuildInfo(this._commandSource, this._battleInfo, this._subSkillTargetInfo, this._battleLogData, 0.5f, 0u, null);
			queue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(this._subSkillTargetInfo, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, queue, false);
		}
	}
}

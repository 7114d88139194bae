/*
 * Moves the targeted creature through LogicCommandUtilMoveCreature using the destination target
 * type in argList[0]. Afterwards it can chain the skill whose id is in argList[1]. The follow-up
 * skill is added from the callback, so it joins the queue that runs after the move.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Command.Util;
namespace Mana.Model.Battle.Command
{
	public class MoveCreatureAndSkillExecuteSkillCommand : SubSkillLogicCommandBase
	{
		private const int _DESTINATION_TARGET_TYPE_INDEX = 0;

		private const int _SKILL_ID_INDEX = 1;

		public MoveCreatureAndSkillExecuteSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			LogicCommandUtilMoveCreature logicCommandUtilMoveCreature = new LogicCommandUtilMoveCreature(this._battleInfo, this._commandSource, this._subSkill, this._battleLogData);
			int num = this._subSkill.argList[0];
			LogicCommandResultInfo result = logicCommandUtilMoveCreature.MoveCreature(this._subSkillTargetInfo, num, delegate(Queue<ILogicCommand> nextQueue)
			{
				// A skill id of 0 means no follow-up skill is queued.
				uint num2 = (uint)this._subSkill.argList[1];
				if (num2 != 0u)
				{
					// The chained skill uses the command's overall battle target info, not the
					// sub-skill target info.
					ILogicCommand item = new SkillLogicCommand(new SkillCommandBuildInfo(this._commandSource, this._battleInfo, this._battleTargetInfo, num2, 0u, null, null));
					nextQueue.Enqueue(item);
				}
			});
			return result;
		}
	}
}

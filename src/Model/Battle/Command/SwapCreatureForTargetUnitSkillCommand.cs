/*
 * Swaps the single sub-skill target with a single unit chosen by the skill target in argList[0].
 * If that lookup finds nothing, a false result is returned and nothing is queued. Both sides must
 * be exactly one cell each, which is enforced by assertion. The swap itself happens in a queued
 * swap command, and the result data records both cells under the caller's user id.
 */
using static Mana.Model.Config;
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	public class SwapCreatureForTargetUnitSkillCommand : SubSkillLogicCommandBase
	{
		private const int _DESTINATION_TARGET_TYPE_INDEX = 0;

		public SwapCreatureForTargetUnitSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			SkillTarget skillTarget = SkillTargetFactory.Build(this._subSkill.argList[0]);
			BattleTargetInfo battleTargetInfo = skillTarget.UpdateBattleTargetInfo(this._commandSource, this._battleInfo, null, 9999u);
			if (!battleTargetInfo.HasAnyTarget())
			{
				return new LogicCommandResultInfo(false);
			}
			// This check runs only after the empty case has already returned, so it rejects more
			// than one cell on either side.
			if (battleTargetInfo.TargetFieldAreas.Length != 1 || this._subSkillTargetInfo.TargetFieldAreas.Length != 1)
			{
				MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "swapの対象は共に単体を指定してください。");
			}
			SwapCommandBuildInfo commandBuildInfo = new SwapCommandBuildInfo(this._commandSource, this._battleInfo, this._subSkillTargetInfo, battleTargetInfo, this._battleLogData);
			Queue<ILogicCommand> queue = new Queue<ILogicCommand>();
			queue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
			// The sub-skill cell comes first and the looked-up cell second, so the result data
			// shows both ends of the swap.
			TargetFieldArea[] targetFieldAreas = new TargetFieldArea[]
			{
				this._subSkillTargetInfo.TargetFieldAreas[0],
				battleTargetInfo.TargetFieldAreas[0]
			};
			BattleTargetInfo battleTargetInfo2 = new BattleTargetInfo(this._callerUserId, targetFieldAreas);
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(battleTargetInfo2, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, queue, false);
		}
	}
}

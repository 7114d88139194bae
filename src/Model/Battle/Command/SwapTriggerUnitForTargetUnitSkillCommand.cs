/*
 * Swaps the card that triggered the skill with the sub-skill's single target. The trigger must be
 * exactly one card, which is enforced by assertion. A null additional parameter is treated as no
 * trigger cards. Each side of the queued swap command is addressed by the user id of the side its
 * card currently stands on.
 */
using static Mana.Model.Config;
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
namespace Mana.Model.Battle.Command
{
	public class SwapTriggerUnitForTargetUnitSkillCommand : SubSkillLogicCommandBase
	{
		public SwapTriggerUnitForTargetUnitSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			Queue<ILogicCommand> queue = new Queue<ILogicCommand>();
			// Without an additional parameter the array is empty, which fails the single-card
			// check below.
			UserCard[] array = (this._additionalSkillParameter != null) ? this._additionalSkillParameter.GetTriggerUserCards() : new UserCard[0];
			if (array.Length != 1)
			{
				MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "対象が単体ではありません");
			}
			// The sub-skill target is expected to resolve to one unit that is a UserCard.
			UserCard userCard = (UserCard)this._subSkillTargetInfo.GetSingleTarget(this._battleInfo);
			UserCard userCard2 = array[0];
			SwapCommandBuildInfo commandBuildInfo = new SwapCommandBuildInfo(this._commandSource, this._battleInfo, new BattleTargetInfo(userCard.CurrentSide.UserId, userCard), new BattleTargetInfo(userCard2.CurrentSide.UserId, userCard2), this._battleLogData);
			queue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(this._subSkillTargetInfo, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, queue, false);
		}
	}
}

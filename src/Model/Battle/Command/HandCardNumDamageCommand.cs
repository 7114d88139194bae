/*
 * Deals damage sized by a hand count. It first picks whose hand to count from the first argument,
 * then divides that hand size by the second argument, rounding up. It queues a multi-target damage
 * command against the sub-skill's own targets, which need not be the user whose hand was counted.
 * The returned result data carries zero values, because the damage itself is applied by the queued
 * child command.
 */
using System;
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
namespace Mana.Model.Battle.Command
{
	public class HandCardNumDamageCommand : SubSkillLogicCommandBase
	{
		private const int _HAND_CARD_NUM_REFERRED_USER_TYPE_INDEX = 0;

		private const int _DIVIDED_NUM_INDEX = 1;

		private enum UserType
		{

			Opponent,
			Self
		}

		public HandCardNumDamageCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			BattleUser targetUser = this._GetTargetUser();
			uint damageValue = this._GetDamageValue(targetUser);
			Queue<ILogicCommand> queue = new Queue<ILogicCommand>();
			DamageMultiCommandBuildInfo commandBuildInfo = new DamageMultiCommandBuildInfo(this._commandSource, this._battleInfo, this._subSkillTargetInfo, this._battleLogData, damageValue, damageValue);
			queue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(this._subSkillTargetInfo, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, queue, false);
		}

		private BattleUser _GetTargetUser()
		{
			// argList[0] picks the counted user: 0 is the opponent of the command source, 1 is the
			// source's own user, and anything else throws.
			HandCardNumDamageCommand.UserType userType = (HandCardNumDamageCommand.UserType)this._subSkill.argList[0];
			BattleUser result;
			switch (userType)
			{
			case HandCardNumDamageCommand.UserType.Opponent:
				result = this._battleInfo.GetOpponentBattleUserOf(this._commandSource.userId);
				break;
			case HandCardNumDamageCommand.UserType.Self:
				result = this._battleInfo.GetUserByUserId(this._commandSource.userId);
				break;
			default:
				throw new NotImplementedException(string.Format("指定されたUserType:{0}は存在しません。Argの値を見直して下さい。0か1が有効な値です。", userType));
			}
			return result;
		}

		private uint _GetDamageValue(BattleUser targetUser)
		{
			// argList[1] is the divisor; 0 is replaced by 1 so the division cannot be by zero and
			// the full hand count is used.
			int num = this._subSkill.argList[1];
			if (num == 0)
			{
				num = 1;
			}
			int count = targetUser.CardIdListInHand.Count;
			// Rounds up, so 7 cards with a divisor of 2 gives ceil(3.5) = 4 damage, and an empty
			// hand gives 0.
			return (uint)Math.Ceiling((double)count / (double)num);
		}
	}
}

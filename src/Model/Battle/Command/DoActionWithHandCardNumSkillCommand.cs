/*
 * Counts the cards left in hand for the skill's caller, for their opponent, or for both, and hands
 * that count to a shared do-action helper as the value the action works from. The constructor
 * builds the helper once from the sub-skill's argument list. _Execute only works out the count and
 * then delegates to the helper. _AddBattleLogTarget goes through the same helper, so the log
 * targets match the targets that were acted on.
 */
using System;
using static Mana.Model.Config;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class DoActionWithHandCardNumSkillCommand : SubSkillLogicCommandBase
	{
		public enum TargetUserType
		{
			Self	= 1,
			Opponent	= 2,
			Both	= 3,
		}
		
		/// <summary>
		/// Positions in _subSkill.argList. Index 0 chooses whose hand is counted. The helper
		/// receives indices 3, 1 and 2, in that order, as action type, operate type and operate
		/// value.
		/// </summary>
		private const int _TARGET_USER_TYPE_INDEX = 0;
		private const int _OPERATE_TYPE_INDEX = 1;
		private const int _OPERATE_VALUE_INDEX = 2;
		private const int _DO_ACTION_TYPE_INDEX = 3;
		
		private LogicCommandUtilDoAction _logicCommandUtilDoAction;
		public DoActionWithHandCardNumSkillCommand(CommandBuildInfo commandBuildInfo) 
			: base(commandBuildInfo, useTimingId:true)
		{
			_logicCommandUtilDoAction = new LogicCommandUtilDoAction(_battleInfo, _commandSource, _subSkill,
				_battleLogData, _battleLogTargetList,
				_subSkill.argList[_DO_ACTION_TYPE_INDEX],
				_subSkill.argList[_OPERATE_TYPE_INDEX],
				_subSkill.argList[_OPERATE_VALUE_INDEX]);
		}
		
		protected override LogicCommandResultInfo _Execute ()
		{
			// The raw int is checked with Enum.IsDefined before the cast, because casting an int
			// to an enum succeeds even for undefined values.
			int targetUserTypeValue = _subSkill.argList[_TARGET_USER_TYPE_INDEX];
			MANA_ASSERT.Assert(
				Enum.IsDefined(typeof(TargetUserType), (TargetUserType)targetUserTypeValue),
				ErrorCode.INVALID_PARAMETERS, "Not implemented TargetUserType:" + targetUserTypeValue);
			TargetUserType targetUserType = (TargetUserType)targetUserTypeValue;
			
			int targetCardNum = 0;
			
			switch (targetUserType)
			{
			case TargetUserType.Self:
				BattleUser selfUser = _battleInfo.GetUserByUserId(_commandSource.userId);
				targetCardNum = selfUser.RemainingCardNumInHand();
				break;
			case TargetUserType.Opponent:
				BattleUser opponentUser = _battleInfo.GetOpponentBattleUserOf(_commandSource.userId);
				targetCardNum = opponentUser.RemainingCardNumInHand();
				break;
			// Both adds the two hands together. For example, 3 cards for the caller and 5 for the
			// opponent give 8.
			case TargetUserType.Both:
				BattleUser selfUserOnBarthTardet = _battleInfo.GetUserByUserId(_commandSource.userId);
				targetCardNum = selfUserOnBarthTardet.RemainingCardNumInHand();
				BattleUser opponentUserOnBarthTardet = _battleInfo.GetOpponentBattleUserOf(_commandSource.userId);
				targetCardNum += opponentUserOnBarthTardet.RemainingCardNumInHand();
				break;
			default:
				MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "Not implemented TargetUserType:" + targetUserType);
				break;
			}
			
			// In this command additionalValue is fixed at 0; only targetCardValue carries the hand
			// count.
			return _logicCommandUtilDoAction.DoAction(
				_subSkillTargetInfo,
				targetCardValue:targetCardNum,
				additionalValue:0);
		}
		
		protected override void _AddBattleLogTarget ()
		{
			_logicCommandUtilDoAction.AddBattleLogTarget(_subSkillTargetInfo);
		}
		
		
	}
	
	
		
}

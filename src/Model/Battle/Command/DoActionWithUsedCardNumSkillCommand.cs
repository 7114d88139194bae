/*
 * Counts how many creature cards, sorcery cards, or both the caller has used, through
 * BattleUser.GetUsedCardCount. It passes that count to a shared do-action helper as both
 * targetCardValue and additionalValue. The helper is built once in the constructor from argList
 * indices 3, 1 and 2.
 */
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class DoActionWithUsedCardNumSkillCommand : SubSkillLogicCommandBase
	{
		public enum TargetCardType
		{
			Creature				= 1,
			Sorcery					= 2,
			CreatureAndSorcery		= 3,
		}
		
		private const int _TARGET_CARD_TYPE_INDEX = 0;
		private const int _DO_ACTION_OPERATE_TYPE = 1;
		private const int _DO_ACTION_OPERATE_VALUE = 2;
		private const int _DO_ACTION_TYPE_INDEX = 3;
		
		private LogicCommandUtilDoAction _logicCommandUtilDoAction;
		public DoActionWithUsedCardNumSkillCommand(CommandBuildInfo commandBuildInfo) 
			: base(commandBuildInfo, useTimingId:true)
		{
			_logicCommandUtilDoAction = new LogicCommandUtilDoAction(_battleInfo, _commandSource, _subSkill,
				_battleLogData, _battleLogTargetList,
				_subSkill.argList[_DO_ACTION_TYPE_INDEX],
				_subSkill.argList[_DO_ACTION_OPERATE_TYPE],
				_subSkill.argList[_DO_ACTION_OPERATE_VALUE]);
		}
		
		protected override LogicCommandResultInfo _Execute ()
		{
			// The user is looked up by _callerUserId rather than _commandSource.userId.
			BattleUser user = _battleInfo.GetUserByUserId(_callerUserId);
			int targetValue = 0;
			// Argument 0 is compared as a raw int. A value that matches none of the three types
			// leaves the count at 0 without any assertion. Example: 2 creatures and 1 sorcery used
			// give 3 for CreatureAndSorcery.
			if(_subSkill.argList[_TARGET_CARD_TYPE_INDEX] == (int)TargetCardType.CreatureAndSorcery){
				targetValue += user.GetUsedCardCount(CardType.Creature);
				targetValue += user.GetUsedCardCount(CardType.Sorcery);
			}else if(_subSkill.argList[_TARGET_CARD_TYPE_INDEX] == (int)TargetCardType.Creature){
				targetValue += user.GetUsedCardCount(CardType.Creature);
			}else if(_subSkill.argList[_TARGET_CARD_TYPE_INDEX] == (int)TargetCardType.Sorcery){
				targetValue += user.GetUsedCardCount(CardType.Sorcery);
			}
			
			// The same count is sent in both value slots.
			return _logicCommandUtilDoAction.DoAction(
				_subSkillTargetInfo,
				targetCardValue:targetValue,
				additionalValue:targetValue);
		}
	}
}

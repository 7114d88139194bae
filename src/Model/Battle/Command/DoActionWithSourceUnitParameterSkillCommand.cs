/*
 * Reads one parameter of the card that is the command source: power, life, cost, or power paired
 * with life. It passes that parameter to a shared do-action helper. For the single-parameter
 * types, the same number goes into both targetCardValue and additionalValue. AtkAndHp splits them,
 * with power first and life second. The helper is built once in the constructor from argList
 * indices 3, 1 and 2.
 */
using System;
using static Mana.Model.Config;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class DoActionWithSourceUnitParameterSkillCommand : SubSkillLogicCommandBase
	{
		public enum CardParameterType
		{
			Power				= 1,
			Life				= 2,
			Cost				= 3,
			AtkAndHp			= 4,
		}
		
		private const int _CARD_PARAMETER_TYPE_INDEX = 0;
		private const int _OPERATE_TYPE_INDEX = 1;
		private const int _OPERATE_VALUE_INDEX = 2;
		private const int _DO_ACTION_TYPE_INDEX = 3;
		
		private LogicCommandUtilDoAction _logicCommandUtilDoAction;
		public DoActionWithSourceUnitParameterSkillCommand(CommandBuildInfo commandBuildInfo) 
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
			// Index 0 holds the CardParameterType; it is validated with Enum.IsDefined before the
			// cast.
			int targetParameterTypeValue = _subSkill.argList[_CARD_PARAMETER_TYPE_INDEX];
			MANA_ASSERT.Assert(
				Enum.IsDefined(typeof(CardParameterType), (CardParameterType)targetParameterTypeValue),
				ErrorCode.INVALID_PARAMETERS, "Not implemented TargetUserType:" + targetParameterTypeValue);
			CardParameterType cardParameterType = (CardParameterType)targetParameterTypeValue;
			
			int targetCardValue = 0;
			int additionalValue = 0;
			
			// A null userCard skips the switch entirely. DoAction then receives 0 for both values
			// and still runs.
			UserCard skillCallerCard = _commandSource.userCard;
			if(skillCallerCard != null){
				switch(cardParameterType){
				case CardParameterType.Power:
					targetCardValue = (int)skillCallerCard.GetCurrentPower();
					// Copying the value into additionalValue gives DoAction the same number in
					// both slots for every single-parameter type.
					additionalValue = targetCardValue;
					break;
				case CardParameterType.Life:
					targetCardValue = (int)skillCallerCard.GetCurrentLife();
					additionalValue = targetCardValue;
					break;
				case CardParameterType.Cost:
					targetCardValue = (int)skillCallerCard.CardInfo.Cost;
					additionalValue = targetCardValue;
					break;
				case CardParameterType.AtkAndHp:
					// Example: a unit with power 4 and life 6 gives targetCardValue 4 and
					// additionalValue 6.
					targetCardValue = (int)skillCallerCard.GetCurrentPower();
					additionalValue = (int)skillCallerCard.GetCurrentLife();
					break;
				default:
					MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定しないCardParameterTypeが指定されています");
					break;
				}
			}
			
			return _logicCommandUtilDoAction.DoAction(
				_subSkillTargetInfo,
				targetCardValue:targetCardValue,
				additionalValue:additionalValue);
		}
		
		protected override void _AddBattleLogTarget ()
		{
			_logicCommandUtilDoAction.AddBattleLogTarget(_subSkillTargetInfo);
		}
	}
}

/*
 * Resolves a group of units from a second skill target type stored in the argument list. It then
 * takes the highest or lowest power, current life or cost in that group and passes that number to
 * a shared do-action helper. _Execute validates the two enum arguments, resolves the group, and
 * returns a failed result if the group is empty. Otherwise _GetTargetValue reduces the list with
 * Max or Min over _GetCardParameterValue. The helper is built once in the constructor from argList
 * indices 5, 3 and 4, and battle-log targets are added through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Mana.Model.Config;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Command
{
	public class DoActionWithSourceUnitGroupParameterSkillCommand : SubSkillLogicCommandBase
	{
		public enum CardParameterType
		{
			Power				= 1,
			CurrentLife			= 2,
			Cost				= 3,
		}
		
		public enum CardParameterSelectType
		{
			Max				= 0,
			Min				= 1,
		}
		
		/// <summary>
		/// Index 0 holds a skill target type id for the source group, not an enum of this class.
		/// Index 1 selects Max or Min, index 2 selects the parameter, and indices 3 to 5 feed the
		/// helper.
		/// </summary>
		private const int _SOURCE_SKILL_TARGET_TYPE_ID = 0;
		private const int _CARD_PARAMETER_SELECT_TYPE_INDEX = 1;
		private const int _CARD_PARAMETER_TYPE_INDEX = 2;
		private const int _OPERATE_TYPE_INDEX = 3;
		private const int _OPERATE_VALUE_INDEX = 4;
		private const int _DO_ACTION_TYPE_INDEX = 5;
		
		private LogicCommandUtilDoAction _logicCommandUtilDoAction;
		public DoActionWithSourceUnitGroupParameterSkillCommand(CommandBuildInfo commandBuildInfo) 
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
			int cardParameterTypeValue = _subSkill.argList[_CARD_PARAMETER_TYPE_INDEX];
			MANA_ASSERT.Assert(
				Enum.IsDefined(typeof(CardParameterType), (CardParameterType)cardParameterTypeValue),
				ErrorCode.INVALID_PARAMETERS, "Not implemented CardParameterType:" + cardParameterTypeValue);
			CardParameterType cardParameterType = (CardParameterType)cardParameterTypeValue;
			
			// The source group comes from its own SkillTarget built from the command source. It is
			// separate from _subSkillTargetInfo, so the units being measured need not be the units
			// the action affects.
			SkillTarget sourceSkillTarget = SkillTargetFactory.Build(_subSkill.argList[_SOURCE_SKILL_TARGET_TYPE_ID]);
			int selectTargetTypeValue = _subSkill.argList[_CARD_PARAMETER_SELECT_TYPE_INDEX];
			MANA_ASSERT.Assert(
				Enum.IsDefined(typeof(CardParameterSelectType), (CardParameterSelectType)selectTargetTypeValue),
				ErrorCode.INVALID_PARAMETERS, "Not implemented CardParameterSelectType:" + selectTargetTypeValue);
			CardParameterSelectType cardParameterSelectType = (CardParameterSelectType)selectTargetTypeValue;
			
			BattleTargetInfo updatedSourceSkillTargetInfo = sourceSkillTarget.UpdateBattleTargetInfo(
				_commandSource, _battleInfo, null, 9999);
			BattleTargetInfoHelper sourceTargetInfoHelper = new BattleTargetInfoHelper(
				_battleInfo, updatedSourceSkillTargetInfo);
			List<ILifeModel> cardList = sourceTargetInfoHelper.GetMultiLifeModelWithoutTerrain();
			// An empty group returns a result built with false before any reduction. This matters
			// because LINQ Max and Min over an empty sequence of int throw.
			if (cardList.Count == 0)
			{
				return new LogicCommandResultInfo(false);
			}
			
			
			// Validation of both enum arguments and the empty-group check happen before this
			// point, so _GetTargetValue always gets a non-empty list.
			int targetCardValue = _GetTargetValue(cardList, cardParameterType, cardParameterSelectType);
			
			return _logicCommandUtilDoAction.DoAction(
				_subSkillTargetInfo,
				targetCardValue:targetCardValue,
				additionalValue:0);
			
		}
		
		protected override void _AddBattleLogTarget ()
		{
			_logicCommandUtilDoAction.AddBattleLogTarget(_subSkillTargetInfo);
		}
		
		private int _GetTargetValue(List<ILifeModel> targetList, CardParameterType cardParameterType, CardParameterSelectType cardParameterSelectType)
		{
			// The lambda captures cardParameterType, so the same per-card lookup serves both the
			// Max and the Min branch.
			Func<ILifeModel, int> getCardParameterValue = (ILifeModel target) => { return _GetCardParameterValue(cardParameterType, target); };
			int targetValue = 0;
			
			switch (cardParameterSelectType)
			{
			case CardParameterSelectType.Max:
				// Example: units with powers 2, 5 and 3 give 5 for Max and 2 for Min.
				targetValue = targetList.Max<ILifeModel>(getCardParameterValue);
				break;
			case CardParameterSelectType.Min :
				targetValue = targetList.Min<ILifeModel>(getCardParameterValue);
				break;
			default:
				MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定しないCardParameterSelectTypeが指定されています");
				break;
			}
			
			return targetValue;
		}
		
		private int _GetCardParameterValue(CardParameterType cardParameterType, ILifeModel targetLifeModel)
		{
			// Any entry that is not a UserCard, or is a terrain card, fails the assertion before
			// the cast below.
			if(!( targetLifeModel is UserCard) || ((UserCard)targetLifeModel).IsTerrain()){
				MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "ソースターゲットにユニット以外が含まれています");
			}
			
			UserCard sourceUserCard = (UserCard)targetLifeModel;
			int cardParameterValue = 0;
			
			switch (cardParameterType)
			{
			case CardParameterType.Power:
				cardParameterValue = (int)sourceUserCard.GetCurrentPower();
				break;
			case CardParameterType.CurrentLife :
				cardParameterValue = (int)sourceUserCard.GetCurrentLife();
				break;
			case CardParameterType.Cost :
				// Cost is read from the card's CardInfo, not from battle state, unlike power and
				// life, which use the current values.
				cardParameterValue = (int)sourceUserCard.CardInfo.Cost;
				break;
			default:
				MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定しないCardParameterTypeが指定されています");
				break;
			}
			
			return cardParameterValue;
		}
		
	}
}

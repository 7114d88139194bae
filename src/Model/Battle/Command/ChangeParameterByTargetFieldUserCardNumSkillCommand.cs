
/*
 * Counts the creature or terrain cards on the acting user's field or the opponent's field, chosen
 * by argument 0 and argument 3, and adds argument 2 to that count. It then adds the resulting
 * value to the power, the life or both of every non-terrain target through ChangeParameterAbility,
 * as chosen by argument 1. A value of 0 stops early with a false result and adds no abilities.
 */
using static Mana.Model.Config;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 「自分/相手の場のユニットカード枚数＋Ａ枚を種類Ｂに設定する」スキルのコマンドです.
	/// </summary>
	public class ChangeParameterByTargetFieldUserCardNumSkillCommand : SubSkillLogicCommandBase
    {
		private enum _ArgListIndexMap
		{
			TargetFieldType = 0,
			ChangeParameterType,
			AdditionalValue,
			CardType,
		}

		private enum _TargetFieldType
		{
			SelfField = 1,
			EnemyField,
		}
		
		private enum _ChangeParameterTypeType
		{
			Power = 1,
			Life,
			PowerAndLife,
		}
		
		private LogicCommandUtilDoAction _logicCommandUtilDoAction;

		public ChangeParameterByTargetFieldUserCardNumSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
			var sourceParameterValue = 0;
			// This flag only chooses which user's field _getSourceParameterValueByIsSelf counts.
			var isSelfSource = true;

			switch (_subSkill.argList[(int)_ArgListIndexMap.TargetFieldType])
			{
				case (int)_TargetFieldType.SelfField:
					sourceParameterValue = _getSourceParameterValueByIsSelf(isSelfSource);
					break;
				case (int)_TargetFieldType.EnemyField:
					isSelfSource = false;
					sourceParameterValue = _getSourceParameterValueByIsSelf(isSelfSource);
					break;
				default:
					MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定していないparameterです");
					break;
			}
			
			// Only an exact 0 returns early; negative values still go on to be applied. For
			// example, an opponent with no creatures and an additional value of 0 gives 0, so
			// nothing is changed.
			if (sourceParameterValue == 0)
			{
				return new LogicCommandResultInfo(false);
			}
			
			var battleTargetHelper = new BattleTargetInfoHelper(_battleInfo, _subSkillTargetInfo);
			var parameterHolderList = battleTargetHelper.GetMultiLifeModelWithoutTerrain();
        	for (int i = 0, length = parameterHolderList.Count; i < length; ++i)
        	{
        		var holder = (UserCard)parameterHolderList[i];
				
				var addPower = 0;
				// Despite its name, addCost holds the life change: the Life case writes it, and it
				// is passed where the tribe command passes life.
				var addCost = 0;
				switch (_subSkill.argList[(int)_ArgListIndexMap.ChangeParameterType])
				{	
					case (int)_ChangeParameterTypeType.Power:
						addPower = sourceParameterValue;
						break;
					case (int)_ChangeParameterTypeType.Life:
						addCost = sourceParameterValue;
						break;
					case (int)_ChangeParameterTypeType.PowerAndLife:
						addPower = sourceParameterValue;
						addCost = sourceParameterValue;
						break;
					default:
						MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定していないparameterです");
						break;
				}
				
				var changeParameterInfo = new ChangeParameterAbilityInfo(
					_commandSource.userId,
					_subSkill,
					holder,
					_commandSource,
					addPower,
					addCost);
		
				var changeParameter = new ChangeParameterAbility(changeParameterInfo);
				
				holder.AddAbility(changeParameter);
			}

			var logicResultData = new SubSkillLogicResultData(
				_commandSource,
				_battleInfo,
				_subSkill,
				new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType),
				null,
				_groupId,
				_battleLogData);

			return new LogicCommandResultInfo(logicResultData);
        }
        
        private int _getSourceParameterValueByIsSelf(bool isSelf)
        {
			// The field owner is resolved from the command source's user, not from the sub-skill
			// target's action user.
			var actionUserId = _commandSource.userId;
			var actionUser = _battleInfo.GetUserByUserId(actionUserId);
			var opponentUser = _battleInfo.GetOpponentBattleUserOf(actionUser);
			var targetUser = isSelf ? actionUser : opponentUser;
			
			var sourceValue = 0;
			
			var cardType = _subSkill.argList[(int)_ArgListIndexMap.CardType];
			var additionalValue = _subSkill.argList[(int)_ArgListIndexMap.AdditionalValue];
			switch (cardType)
			{
				// Card type 1 counts creatures and card type 4 counts terrains. For example, a
				// self field with 3 creatures and an additional value of 1 gives 4.
				case 1:
					sourceValue = targetUser.GetCreatureUserCards().Count + additionalValue;
					break;
				case 4:
					sourceValue = targetUser.GetTerrainUserCards().Count + additionalValue;
					break;
				default:
					MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定していないparameterです");
					break;
			}
			
			return sourceValue;
        }
	}
}

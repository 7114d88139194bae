
/*
 * Reads the current power and life of the single creature in the sub-skill target. It then builds
 * a second target set from argument 0 through SkillTargetFactory and fixes every non-terrain life
 * holder in that set to those values with FixParameterAbility. Arguments 1 and 2 must both be 1
 * (PowerAndLife); any other value hits MANA_ASSERT.Fail. The result data is built from the
 * original sub-skill target and carries _groupId.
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
	/// 「対象ユニットＸのステータスを別の対象Ｙにセットする」スキルのコマンドです.
	/// </summary>
	public class ChangeParameterByOtherTargetUnitSkillCommand : SubSkillLogicCommandBase
    {
		private enum _ArgListIndexMap
		{
			DistTargetType = 0,
			SourceParameterType,
			DistParameterType,
		}
		
		private enum _DistCardParameterType
		{
			PowerAndLife = 1,
		}
		
		private enum _SourceCardParameterType
		{
			PowerAndLife = 1,
		}
		
		private LogicCommandUtilDoAction _logicCommandUtilDoAction;

		public ChangeParameterByOtherTargetUnitSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
        	var sourcePowerValue = 0;
        	var sourceLifeValue = 0;
        	var battleTargetHelper = new BattleTargetInfoHelper(_battleInfo, _subSkillTargetInfo);
			// The source must resolve to a single creature, because its power and life are read
			// directly below.
			var basisCard = battleTargetHelper.GetSingleCreatureUserCard();
			switch (_subSkill.argList[(int)_ArgListIndexMap.SourceParameterType])
			{
				case (int)_SourceCardParameterType.PowerAndLife:
					sourcePowerValue = (int)basisCard.GetCurrentPower();
					sourceLifeValue = (int)basisCard.GetCurrentLife();
					break;
				default:
					// If the assertion returns, both source values stay 0.
					MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定していないparameterです");
					break;
			}
			
        	// The destination set is built fresh from the skill target type stored in argument 0,
        	// independently of the sub-skill target that supplied the source card.
        	var distTargetInfo = Skill.SkillTargetFactory.Build(_subSkill.argList[(int)_ArgListIndexMap.DistTargetType])
        				  						 .UpdateBattleTargetInfo(_commandSource, _battleInfo, null);
			var distBattleTargetHelper = new BattleTargetInfoHelper(_battleInfo, distTargetInfo);
        	var list = distBattleTargetHelper.GetMultiLifeModelWithoutTerrain();
        	for (int i = 0, length = list.Count; i < length; ++i)
        	{
        		// Entries are cast to UserCard because the ability is attached through
        		// UserCard.AddAbility.
        		var parameterHolder = (UserCard)list[i];
				
				// -1 is also what ChangeParameterByTargetUnitSkillCommand passes for the value it
				// does not fix. Here both values stay -1 only when the destination type is
				// invalid.
				var addPowerValue = -1;
				var addLifeValue = -1;
				switch (_subSkill.argList[(int)_ArgListIndexMap.DistParameterType])
				{
					case (int)_DistCardParameterType.PowerAndLife:
						addPowerValue = sourcePowerValue;
						addLifeValue = sourceLifeValue;
						break;
					default:
						MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定していないparameterです");
						break;
				}
				
				var changeParameterInfo = new FixParameterAbilityInfo(
					_commandSource.userId,
					_subSkill,
					parameterHolder,
					_commandSource,
					addPowerValue,
					addLifeValue);
		
				var changeParameter = new FixParameterAbility(changeParameterInfo);
				
				parameterHolder.AddAbility(changeParameter);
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
	}
}

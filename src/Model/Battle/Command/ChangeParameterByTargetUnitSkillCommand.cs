
/*
 * For each non-terrain target, reads one of that card's own current power, life or cost, chosen by
 * argument 0. When argument 1 is Power, it fixes the card's power to that value through
 * FixParameterAbility and passes -1 for life. Any other destination type adds no ability. For
 * example, a card with cost 5 and arguments (3, 1) gets its power fixed to 5.
 */
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 「ターゲットとしたユニットカードの数値を変更する」スキルのコマンドです.
	/// </summary>
	public class ChangeParameterByTargetUnitSkillCommand : SubSkillLogicCommandBase
    {
		private enum _ArgListIndexMap
		{
			SourceParameterType = 0,
			DistParameterType,
		}
		
		private enum _CardParameterType
		{
			Power = 1,
			Life,
			Cost,
		}

		private LogicCommandUtilDoAction _logicCommandUtilDoAction;

        public ChangeParameterByTargetUnitSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
        	// The variable is declared outside the loop and the switch below has no default case.
        	// So an unmatched source type keeps the previous target's value, or 0 for the first
        	// target.
        	var sourceParameterValue = 0;
        	var battleTargetHelper = new BattleTargetInfoHelper(_battleInfo, _subSkillTargetInfo);
			var parameterHolderList = battleTargetHelper.GetMultiLifeModelWithoutTerrain();
			for (int i = 0, length = parameterHolderList.Count; i < length; ++i)
			{
				var userCard = (UserCard)parameterHolderList[i];
				
				switch (_subSkill.argList[(int)_ArgListIndexMap.SourceParameterType])
				{
					case (int)_CardParameterType.Power:
						sourceParameterValue = (int)userCard.GetCurrentPower();
						break;
					case (int)_CardParameterType.Life:
						sourceParameterValue = (int)userCard.GetCurrentLife();
						break;
					case (int)_CardParameterType.Cost:
						sourceParameterValue = (int)userCard.GetCost();
						break;
				}
				
				var changeParameterToType = _subSkill.argList[(int)_ArgListIndexMap.DistParameterType];
				switch (changeParameterToType)
				{
					case (int)_CardParameterType.Power:
						var changePower = sourceParameterValue;
						var changeLife = -1;
						var changeParameterPowerInfo = new FixParameterAbilityInfo(
							_commandSource.userId,
							_subSkill,
							userCard,
							_commandSource,
							changePower,
							changeLife);
				
						var changeParameterPower = new FixParameterAbility(changeParameterPowerInfo);
						userCard.AddAbility(changeParameterPower);
						break;
				}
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

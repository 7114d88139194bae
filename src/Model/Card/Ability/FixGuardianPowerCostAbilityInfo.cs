/*
 * Battle-user passive info that adds the fixed guardian power cost, which
 * FixGuardianPowerCostAbility reads through a cast at construction.
 */
using Mana.Model.Card.Ability;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.ActiveCondition;
using Mana.Model.Battle.Command;

namespace Mana.Model.Card.Ability
{
    public class FixGuardianPowerCostAbilityInfo : BattleUserPassiveAbilityInfo
    {
        public FixGuardianPowerCostAbilityInfo(uint abilityControllerUserId, SubSkill subSkill, CommandSource source, int fixedGuardianPowerCost) : base(abilityControllerUserId, subSkill, source)
        {
            FixedGuardianPowerCost = fixedGuardianPowerCost;
        }

        public int FixedGuardianPowerCost { get; private set; }
    }
}

/*
 * Ability info carrying the fixed power and max life for FixParameterAbility. The constructor's
 * fixToughness argument is stored as FixedMaxLife, and -1 means not fixed.
 */
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Card.Ability
{
    public class FixParameterAbilityInfo : UserCardPassiveAbilityInfo
    {
        public FixParameterAbilityInfo(uint abilityControllerUserId, SubSkill subSkill, UserCard abilityOwnerUserCard, CommandSource source, int fixPower, int fixToughness) : base(abilityControllerUserId, subSkill, abilityOwnerUserCard, source)
        {
            FixedPower = fixPower;
            FixedMaxLife = fixToughness;
        }

        public int FixedPower { get; private set; }

        public int FixedMaxLife { get; private set; }
    }
}

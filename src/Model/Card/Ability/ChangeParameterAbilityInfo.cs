/*
 * Ability info carrying the power and max-life deltas for ChangeParameterAbility. The
 * constructor's addToughness argument is stored as AddedMaxLife.
 */
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Card.Ability
{
    public class ChangeParameterAbilityInfo : UserCardPassiveAbilityInfo
    {
        public ChangeParameterAbilityInfo(uint abilityControllerUserId, SubSkill subSkill, UserCard abilityOwnerUserCard, CommandSource source, int addPower, int addToughness) : base(abilityControllerUserId, subSkill, abilityOwnerUserCard, source)
        {
            AddedPower = addPower;
            AddedMaxLife = addToughness;
        }

        public int AddedPower { get; private set; }

        public int AddedMaxLife { get; private set; }
    }
}

/*
 * Ability info for battle-user passives; it adds nothing to PassiveAbilityInfoBase beyond the
 * type.
 */
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Card.Ability
{
    public class BattleUserPassiveAbilityInfo : PassiveAbilityInfoBase
    {
        public BattleUserPassiveAbilityInfo(uint abilityControllerUserId, SubSkill skill, CommandSource source) : base(abilityControllerUserId, skill, source) {}
    }
}

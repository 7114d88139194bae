/*
 * Passive card ability with no values of its own. It only supplies the localized SKILL_HASTE
 * description.
 */
using Mana.Framework.Lozalization;

namespace Mana.Model.Card.Ability
{
    public class HasteAbility : UserCardPassiveAbility
    {
        public HasteAbility(UserCardPassiveAbilityInfo abilityInfo, bool isBuiltin) : base(abilityInfo, isBuiltin)
        {}

        public override string GetDescription(Localizer localizer)
        {
            return localizer.GetText("SKILL_HASTE");
        }
    }
}

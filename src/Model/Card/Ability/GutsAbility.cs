/*
 * Passive card ability with no values of its own. It only supplies the localized SKILL_GUTS
 * description text.
 */
using Mana.Framework.Lozalization;

namespace Mana.Model.Card.Ability
{
    public class GutsAbility : UserCardPassiveAbility
    {
        
        public GutsAbility(UserCardPassiveAbilityInfo abilityInfo, bool isBuiltin) : base(abilityInfo, isBuiltin)
        {}

        public override string GetDescription(Localizer localizer)
        {
            return localizer.GetText("SKILL_GUTS");
        }
    }
}

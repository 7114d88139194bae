/*
 * Passive marker ability with no logic beyond its base class; it only supplies a localized
 * description under SKILL_STEALTH.
 */
using Mana.Framework.Lozalization;

namespace Mana.Model.Card.Ability
{
  public class StealthAbility : UserCardPassiveAbility
  {
    #region Method

    public StealthAbility(UserCardPassiveAbilityInfo abilityInfo, bool isBuiltin) : base(abilityInfo, isBuiltin)
    {
    }
    #endregion


    #region Override Method

    public override string GetDescription(Localizer localizer)
    {
      return localizer.GetText("SKILL_STEALTH");
    }
    #endregion
  }
}

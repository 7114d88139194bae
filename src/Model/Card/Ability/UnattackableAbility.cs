/*
 * Passive marker ability with no logic beyond its base class; it only supplies a localized
 * description under SKILL_UNATTACKABLE.
 */
using Mana.Framework.Lozalization;

namespace Mana.Model.Card.Ability
{
  public class UnattackableAbility : UserCardPassiveAbility
  {
    #region Method

    public UnattackableAbility(UserCardPassiveAbilityInfo abilityInfo, bool isBuiltin) : base(abilityInfo, isBuiltin)
    {
    }
    #endregion


    #region Override Method

    public override string GetDescription(Localizer localizer)
    {
      return localizer.GetText("SKILL_UNATTACKABLE");
    }
    #endregion
  }
}

/*
 * Passive marker ability with no logic beyond its base class; it only supplies a localized
 * description under SKILL_UNBLOCKABLE.
 */
using Mana.Framework.Lozalization;

namespace Mana.Model.Card.Ability
{
  public class UnblockableAbility : UserCardPassiveAbility
  {
    #region Method

    public UnblockableAbility(UserCardPassiveAbilityInfo abilityInfo, bool isBuiltin) : base(abilityInfo, isBuiltin)
    {
    }
    #endregion


    #region Override Method

    public override string GetDescription(Localizer localizer)
    {
      return localizer.GetText("SKILL_UNBLOCKABLE");
    }
    #endregion
  }
}

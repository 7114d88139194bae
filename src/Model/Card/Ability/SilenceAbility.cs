/*
 * Passive ability that silences its card. When added, it has the owning card check and expire its
 * silenced abilities, and it describes itself with the SKILL_SILENCE text.
 */
using Mana.Framework.Lozalization;

namespace Mana.Model.Card.Ability
{
  public class SilenceAbility : UserCardPassiveAbility
  {
    #region Method

    public SilenceAbility(UserCardPassiveAbilityInfo abilityInfo, bool isBuiltin) : base(abilityInfo, isBuiltin)
    {
    }
    #endregion


    #region Override Method

    public override string GetDescription(Localizer localizer)
    {
      return localizer.GetText("SKILL_SILENCE");
    }

    public override void OnAdded()
    {
      // アビリティがなくなると他のアビリティを含めたアビリティが全て消えるが、全てを消してしまわないようにCheckAndExpireにする
      _abilityInfo.AbilityOwnerUserCard.CheckAndExpireSilencedAbility();
    }
    #endregion
  }
}

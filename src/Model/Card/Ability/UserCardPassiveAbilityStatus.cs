/*
 * Batch of pending activation changes for card passive abilities. Whether an update is needed is
 * decided once, at construction, from either list being non-empty. UpdateStatus activates the
 * first list, deactivates the second and clears the flag, so repeat calls do nothing.
 */
using System;
using System.Collections.Generic;

namespace Mana.Model.Card.Ability
{
  public class UserCardPassiveAbilityStatus : PassiveAbilityStatusBase
  {
    #region Method

    public UserCardPassiveAbilityStatus(List<UserCardPassiveAbility> readyToActivateAbilityList, List<UserCardPassiveAbility> readyToDeactivateAbilityList)
    {
      ReadyToActivateAbilityList = readyToActivateAbilityList;
      ReadyToDeactivateAbilityList = readyToDeactivateAbilityList;
      // Evaluated only here: items added to two empty lists afterwards leave the flag false, and
      // they are never applied.
      IsRequiredToUpdate = ReadyToActivateAbilityList.Count > 0 || ReadyToDeactivateAbilityList.Count > 0;
    }
    #endregion


    #region Override Method

    public override void UpdateStatus()
    {
      if (!IsRequiredToUpdate)
      {
        return;
      }

      ReadyToActivateAbilityList.ForEach((Action<UserCardPassiveAbility>)((UserCardPassiveAbility ability) => ability.Activate()));
      // Deactivation runs after activation, so an ability in both lists ends up deactivated.
      ReadyToDeactivateAbilityList.ForEach((Action<UserCardPassiveAbility>)((UserCardPassiveAbility ability) => ability.Activate(false)));

      IsRequiredToUpdate = false;
    }
    #endregion


    #region Property

    public List<UserCardPassiveAbility> ReadyToActivateAbilityList { get; private set; }

    public List<UserCardPassiveAbility> ReadyToDeactivateAbilityList { get; private set; }
    #endregion
  }
}

/*
 * Batch of pending activation changes for card trigger abilities, with the flag fixed at
 * construction from non-empty lists. UpdateStatus activates the first list, then deactivates the
 * second, so an ability in both ends deactivated. Clearing the flag makes later calls do nothing.
 */
using System;
using System.Collections.Generic;

namespace Mana.Model.Card.Ability
{
  public class UserCardTriggerAbilityStatus : TriggerAbilityStatusBase
  {
    #region Method

    public UserCardTriggerAbilityStatus(List<UserCardTriggerAbility> readyToActivateAbilityList, List<UserCardTriggerAbility> readyToDeactivateAbilityList)
    {
      ReadyToActivateAbilityList = readyToActivateAbilityList;
      ReadyToDeactivateAbilityList = readyToDeactivateAbilityList;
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

      ReadyToActivateAbilityList.ForEach((Action<UserCardTriggerAbility>)((ability) => ability.Activate()));
      ReadyToDeactivateAbilityList.ForEach((Action<UserCardTriggerAbility>)((ability) => ability.Activate(false)));

      IsRequiredToUpdate = false;
    }
    #endregion


    #region Property

    public List<UserCardTriggerAbility> ReadyToActivateAbilityList { get; private set; }

    public List<UserCardTriggerAbility> ReadyToDeactivateAbilityList { get; private set; }
    #endregion
  }
}

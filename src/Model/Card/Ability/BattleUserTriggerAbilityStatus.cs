/*
 * Collects battle-user trigger abilities that are ready to activate or deactivate, then applies
 * those changes in one UpdateStatus call.
 */
using System.Collections.Generic;

namespace Mana.Model.Card.Ability
{
    public class BattleUserTriggerAbilityStatus : TriggerAbilityStatusBase
    {
        public List<BattleUserTriggerAbility> ReadyToActivateAbilityList { get; private set; }
        public List<BattleUserTriggerAbility> ReadyToDeactivateAbilityList { get; private set; }

        public BattleUserTriggerAbilityStatus(List<BattleUserTriggerAbility> readyToActivateAbilityList, List<BattleUserTriggerAbility> readyToDeactivateAbilityList)
        {
            ReadyToActivateAbilityList = readyToActivateAbilityList;
            ReadyToDeactivateAbilityList = readyToDeactivateAbilityList;
            // Decided once at construction, so both lists must be non-null. Entries added to the
            // lists afterwards do not change the flag.
            IsRequiredToUpdate = (ReadyToActivateAbilityList.Count > 0 || ReadyToDeactivateAbilityList.Count > 0);
        }

        public override void UpdateStatus()
        {
            if (!IsRequiredToUpdate) { return; }
            // Activations run before deactivations, so an ability listed in both ends up inactive.
            ReadyToActivateAbilityList.ForEach((ability) => { ability.Activate(true); });
            ReadyToDeactivateAbilityList.ForEach((ability) => { ability.Activate(false); });
            // Clearing the flag makes any later UpdateStatus call a no-op.
            IsRequiredToUpdate = false;
        }
    }
}

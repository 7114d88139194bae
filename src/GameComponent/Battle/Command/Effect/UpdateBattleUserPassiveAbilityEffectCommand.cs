/*
 * Applies a guardian power cost from the result to the source user's guardian power display, but
 * only when the guardian power reports that the cost should change; there is no animation, and the
 * command finishes in the same frame.
 */
using System.Collections;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class UpdateBattleUserPassiveAbilityEffectCommand : UpdatePassiveAbilityEffectCommandBase
    {
        private int _guardianPowerCost;

        public UpdateBattleUserPassiveAbilityEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            UpdateBattleUserPassiveAbilityCommandResultData result = (UpdateBattleUserPassiveAbilityCommandResultData)resultData;
            // The cost is captured here; ViewExecute later looks up the guardian power by the
            // command source's user id.
            _guardianPowerCost = result.GuardianPowerCost;
        }

        public override IEnumerator ViewExecute()
        {
            GuardianPower guardianPower = _battleUI.GetGuardianPowerController().GetGuardianPowerByUserId(_commandSource.userId);

            if (guardianPower.ShouldUpdateGuardianPowerCost(_guardianPowerCost))
            {
                guardianPower.UpdateGuardianPowerCost(_guardianPowerCost);
            }
            yield break;
        }
    }
}

/*
 * Shows nothing for a battle user trigger ability update: the constructor only forwards to the
 * base, and the coroutine ends at once, in the same frame.
 */
using System.Collections;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class UpdateBattleUserTriggerAbilityEffectCommand : UpdateTriggerAbilityEffectCommandBase
    {
        public UpdateBattleUserTriggerAbilityEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
        }

        public override IEnumerator ViewExecute()
        {
            yield break;
        }
    }
}

/*
 * Locks the self hand cards and the turn end button and finishes in the same frame;
 * SelfTurnStartUnlockEffectCommand makes the same calls with false to release both.
 */
using System.Collections;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.Controller;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class SelfTurnEndLockEffectCommand : ViewCommandBase
    {
        public SelfTurnEndLockEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
        }

        public override IEnumerator ViewExecute()
        {
            _battleUI.GetHandCardController().LockSelfHandCard(true);
            _battleUI.GetTurnController().LockTurnEndButton(true);

            yield break;
        }
    }
}

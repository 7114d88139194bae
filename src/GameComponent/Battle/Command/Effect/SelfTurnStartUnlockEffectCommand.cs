/*
 * Fires the BattleSelfTurnPlayable tutorial trigger, then unlocks the self hand cards and the turn
 * end button that SelfTurnEndLockEffectCommand locks, finishing in the same frame; the tutorial is
 * requested before the controls open.
 */
using System.Collections;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class SelfTurnStartUnlockEffectCommand : ViewCommandBase
    {
        public SelfTurnStartUnlockEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
        }

        public override IEnumerator ViewExecute()
        {
            _battleUI.GetTutorialController().ShowTutorial(Model.Tutorial.TutorialEventTrigger.BattleSelfTurnPlayable, 0u, null);

            _battleUI.GetHandCardController().LockSelfHandCard(false);
            _battleUI.GetTurnController().LockTurnEndButton(false);
            yield break;
        }
    }
}

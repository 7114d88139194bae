/*
 * Replaces the debug opening: it skips the opening effect, starts the default battle BGM from the
 * common BGM bank, and moves to "waiting" in the same frame.
 */
using System.Collections;
using Mana.GameComponent.Common.Sound;
using Mana.Model;
using UnityEngine;

namespace Mana.GameComponent.Battle.DebugState
{
    public class BattleStateDebugOpening : BattleStateOpening
    {
        public BattleStateDebugOpening()
        {
            stateName = "debugOpening";
        }
      
        protected override IEnumerator _Coroutine()
        {
            TeldaRel.Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, Config.DEFAULT_BATTLE_BGM_NAME);
            StateMachine.Goto("waiting");
            yield break;
        }
    }
}

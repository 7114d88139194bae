/*
 * Holds between phases until the scene controller allows moving on, then enters the phase that the
 * state machine's previous-to-next map gives for the phase it came from. Entering from "init"
 * shows a connecting overlay, which is hidden again on exit. Exit also clears the stored phase
 * names and resets the controller's go-next flag, so each visit starts fresh.
 */
using System.Collections;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Chat;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Battle
{
   public class BattleStateWaiting : BattleStateBase
   {
      private string _previousPhase;
      private string _nextPhase;
      
      public BattleStateWaiting()
      {
         stateName = "waiting";
      }

      protected override void _OnBeginState(string previousPhase)
      {
         _previousPhase = previousPhase;
         // The next phase is fixed at entry. For example, arriving from "opening" leads to
         // whatever phase the map holds for "opening".
         _nextPhase = ((ManaBattleStateMachine)StateMachine).PreviousPhaseToNextPhaseMap[_previousPhase];
         if (previousPhase == "init") //初期状態の遷移, この状態ではコントローラのパラメータのセットアップと、サーバからのレスポンスの到着待ちが行われる
         {
            GameSingleton<ConnectingOverlayManager>.Instance.Show(ConnectingOverlayManager.OverlayType.Connecting);
         }
      }

      protected override void _OnEndState(string nextPhase)
      {
         // The check uses the phase stored at entry, because the argument here is the next phase,
         // not the previous one.
         if (_previousPhase == "init") //初期状態の遷移, この状態ではコントローラのパラメータのセットアップと、サーバからのレスポンスの到着待ちが行われる
         {
            GameSingleton<ConnectingOverlayManager>.Instance.Hide(ConnectingOverlayManager.OverlayType.Connecting);
         }

         _previousPhase = string.Empty;
         _nextPhase = string.Empty;

         SceneSingleton<BattleSceneController>.Instance.ResetCanGotoNextPhase();
      }
      
      protected override IEnumerator _Coroutine()
      {
         // Enabling first lets the controller start reporting readiness. If the game ends during
         // the wait, the loop leaves early and still goes to the mapped phase.
         SceneSingleton<BattleSceneController>.Instance.EnableGotoNextPhase();
         while (!SceneSingleton<BattleSceneController>.Instance.CanGotoNextPhase())
         {
            var isGameOver = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo().IsGameOver;
            if (isGameOver)
            {
               StateMachine.Goto(_nextPhase);
               yield break;
            }

            yield return null;
         }

         StateMachine.Goto(_nextPhase);
      }
   }
}

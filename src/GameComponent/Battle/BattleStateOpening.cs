/*
 * Plays the battle opening effect from the opening controller, waits one frame at a time until its
 * result reports done, then moves the state machine to "waiting".
 */
using System.Collections;
using Mana.GameComponent.Common;
using Mana.Library.Animation;

namespace Mana.GameComponent.Battle
{
   public class BattleStateOpening : BattleStateBase
   {
      public BattleStateOpening()
      {
         stateName = "opening";
      }

      protected override IEnumerator _Coroutine()
      {
         var openingController = SceneSingleton<BattleUI>.Instance.GetOpeningController();
         var effectResult = openingController.PlayBattleOpening();
         while (!effectResult.IsDone)
         {
            yield return null;
         }

         StateMachine.Goto("waiting");
      }
   }
}

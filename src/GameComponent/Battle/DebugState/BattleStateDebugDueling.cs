/*
 * Replaces the debug dueling step: it starts the duel effect through the opening controller and
 * goes to "waiting" at once, without waiting for the effect to finish.
 */
using System.Collections;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Common;
using Mana.Library.Animation;

namespace Mana.GameComponent.Battle.DebugState
{
   public class BattleStateDebugDueling : BattleStateDueling
   {
      public BattleStateDebugDueling()
      {
         stateName = "debugDueling";
      }

      protected override IEnumerator _Coroutine()
      {
         var openingController = SceneSingleton<BattleUI>.Instance.GetOpeningController();
         var result = openingController.DebugStartDuelEffect();

         StateMachine.Goto("waiting");
         yield break;
      }
   }
}

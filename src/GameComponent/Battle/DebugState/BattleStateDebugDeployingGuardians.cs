/*
 * Replaces the debug guardian deployment step: it starts the background effect through the opening
 * controller and moves to "waiting" in the same frame, without waiting for the effect's result.
 */
using System.Collections;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Common;
using Mana.Library.Animation;

namespace Mana.GameComponent.Battle.DebugState
{
   public class BattleStateDebugDeployingGuardians : BattleStateDeployingGuardians
   {
      public BattleStateDebugDeployingGuardians()
      {
         stateName = "debugDeployingGuardians";
      }

      protected override IEnumerator _Coroutine()
      {
         var openingController = SceneSingleton<BattleUI>.Instance.GetOpeningController();
         var result = openingController.DebugStartBackgroundEffect();

         StateMachine.Goto("waiting");
         yield break;
      }
   }
}

/*
 * Deals the opening hands for debugging. It adds each user's current hand cards through the hand
 * card controller, first the opponent and then the self user, and moves to "waiting" after both
 * calls.
 */
using System.Collections;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Battle.DebugState
{
   public class BattleStateDebugGiveOpeningHand : BattleStateGiveOpeningHand
   {
      public BattleStateDebugGiveOpeningHand()
      {
         stateName = "debugGiveOpeningHand";
      }

      protected override IEnumerator _Coroutine()
      {
         var battleGameInfo = SceneSingleton<BattleGameInfo>.Instance;
         var selfUser = battleGameInfo.GetSelfUser();
         var opponentUser = battleGameInfo.GetOpponentUser();
         var handCardController = SceneSingleton<BattleUI>.Instance.GetHandCardController();
         // Each call's return value is yielded in turn, which keeps the opponent's cards ahead of
         // the self user's.
         yield return handCardController.AddInitCards(opponentUser.UserId, opponentUser.CardIdListInHand, true);

         yield return handCardController.AddInitCards(selfUser.UserId, selfUser.CardIdListInHand, true);

         StateMachine.Goto("waiting");
      }
   }
}

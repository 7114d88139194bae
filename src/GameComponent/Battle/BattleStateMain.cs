/*
 * Runs the main phase of a turn as the state named "main". On entry it starts the attacking side's
 * main phase, tells the mana, field card and guardian power UI whose turn it is, and flags a self
 * turn in which no action is possible. It also attaches the turn-end handler, which `_OnEndState`
 * detaches again. Each frame the coroutine updates the scene controller until the attacking side
 * reports its main phase ended, then drains the remaining view commands and moves to "waiting". A
 * thinking timer, reset by user actions, shows an auto chat balloon for an opponent who takes too
 * long.
 */
using System.Collections;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Chat;
using Mana.GameComponent.Common;
using Mana.Model;
using Mana.Model.Battle;
using UnityEngine;

namespace Mana.GameComponent.Battle
{
   public class BattleStateMain : BattleStateBase
   {
      /// <summary>
      /// Seconds accumulated from `Time.deltaTime` since the last reset. It is reset by any user
      /// action, at state entry and each time the auto chat threshold is reached.
      /// </summary>
      private float _thinkingTime;
      
      public BattleStateMain()
      {
         stateName = "main";
      }

      protected override void _OnInitialize()
      {
         // Subscribed once at initialization, so every user action reported by the scene
         // controller restarts the thinking timer.
         SceneSingleton<BattleSceneController>.Instance.onUserAction += _ResetThinkingTime;
      }

      protected override void _OnBeginState(string previousPhase)
      {
         var attackingSide = SceneSingleton<BattleGameInfo>.Instance.AttackingSide;
         attackingSide.BattleStateMainStart();

         var isSelfUserTurn = SceneSingleton<BattleGameInfo>.Instance.IsSelfTurn();
         SceneSingleton<BattleUI>.Instance.GetManaController().TurnStart(isSelfUserTurn);
         SceneSingleton<BattleUI>.Instance.GetFieldCardController().TurnStart();
         SceneSingleton<BattleUI>.Instance.GetGuardianPowerController().TurnStart(isSelfUserTurn);

         var battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
         var actionableChecker = new ActionableChecker(battleInfo);
         var isActionable = actionableChecker.Check().IsActionable;
         // Only a self turn gets the not-actionable notice; an opponent with no possible action
         // gets no UI reaction here.
         if (!isActionable && isSelfUserTurn)
         {
            SceneSingleton<BattleUI>.Instance.GetTurnController().OnNotActionable();
         }

         _ResetThinkingTime();

         SceneSingleton<BattleSceneController>.Instance.HasReachedMainState = true;
         // Paired with the removal in `_OnEndState`, so the handler is attached only while this
         // state is active and is not added twice when the state is entered again.
         SceneSingleton<BattleUI>.Instance.GetTurnController().OnTurnEnd += _OnTurnEnd;
      }

      protected override void _OnEndState(string previousPhase)
      {
         SceneSingleton<BattleUI>.Instance.GetTurnController().OnTurnEnd -= _OnTurnEnd;
      }

      private void _OnTurnEnd(bool isTimeUp)
      {
         // The end is always reported under the self user's id, together with whether it came from
         // the turn timer running out.
         SceneSingleton<BattleSceneController>.Instance.TurnEnd(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId, isTimeUp);
      }

      protected override IEnumerator _Coroutine()
      {
         while (!SceneSingleton<BattleGameInfo>.Instance.AttackingSide.IsBattleStateMainEnd)
         {
            var isGameOver = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo().IsGameOver;
            if (isGameOver)
            {
               // Pending view commands are played out first, so the UI finishes animating before
               // it is told the game is over.
               while (SceneSingleton<BattleSceneController>.Instance.ViewCommandCount() > 0)
               {
                  SceneSingleton<BattleSceneController>.Instance.UpdateViewCommandInvoker();
                  yield return null;
               }

               NortifyUIGameIsOver();
               StateMachine.Goto("result");
            }

            SceneSingleton<BattleSceneController>.Instance.UpdateOfMainPhase();

            _thinkingTime += Time.deltaTime;
            // Example: if the threshold were 10 seconds, at 60 frames per second about 600 frames
            // without a user action reach this branch. The timer then restarts whether or not a
            // balloon was shown.
            if (Config.THINKING_AUTO_CHAT_THREASHOLD <= _thinkingTime)
            {
               // The balloon is shown for the attacking side only when that side is not the self
               // user and no tutorial is on screen.
               if (!SceneSingleton<BattleUI>.Instance.GetTutorialController().IsTutorialDisplaying && !SceneSingleton<BattleGameInfo>.Instance.IsSelfUser(SceneSingleton<BattleGameInfo>.Instance.AttackingSide.UserId))
               {
                  SceneSingleton<BattleUI>.Instance.GetChatController().ShowAutoChat(ChatBalloon.AutoChatType.Thingking, SceneSingleton<BattleGameInfo>.Instance.AttackingSide.UserId);
               }

               _ResetThinkingTime();
            }

            yield return null;
         }

         // After the main phase ends, the controller keeps updating until the view command queue
         // is empty, so the last actions finish displaying before the state changes.
         while (SceneSingleton<BattleSceneController>.Instance.ViewCommandCount() > 0)
         {
            SceneSingleton<BattleSceneController>.Instance.UpdateOfMainPhase();
            yield return null;
         }

         StateMachine.Goto("waiting");
      }

      private void NortifyUIGameIsOver()
      {
         var battleUI = SceneSingleton<BattleUI>.Instance;
         battleUI.GetGuardianPowerController().GameIsOver();
         battleUI.GetFieldCardController().GameIsOver();
         battleUI.GetHandCardController().GameIsOver();
         battleUI.GetTerrainCardController().GameIsOver();
         battleUI.GetChoiceTargetController().GameIsOver();
      }

      private void _ResetThinkingTime()
      {
         _thinkingTime = 0.0f;
      }
   }
}

/*
 * Decides and presents the battle outcome. On entry it aborts the turn controller and works out
 * whether the self user won, either from forced result flags or from which users are dead, then
 * records that outcome. The coroutine shows a lose chat balloon for the defeated user, hides the
 * menu and battle log, and plays the life and result animations in turn. It then starts the result
 * flow, closes the battle mode, clears skill targets and sends an analysis log for the battle
 * types that have one.
 */
using System;
using System.Collections;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Chat;
using Mana.GameComponent.Common;
using Mana.GameComponent.MainMenu.Controller;
using Mana.Library.Animation;
using Mana.Model.AnalysisLog;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;

namespace Mana.GameComponent.Battle
{
   public class BattleStateResult : BattleStateBase
   {
      /// <summary>
      /// Set in `_OnBeginState` and read by the coroutine and by `_SendAnalysisLog`, so the entry
      /// step must run before either.
      /// </summary>
      private bool _isWon;

      public BattleStateResult()
      {
         stateName = "result";
      }

      protected override void _OnBeginState(string previousPhase)
      {
         SceneSingleton<BattleUI>.Instance.GetTurnController().Abort();

         // The forced win flag is checked before the forced loss flag, so a win results if both
         // are set.
         if (SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo().ForceWinResult)
         {
            _isWon = true;
         }
         else if (SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo().ForceLoseResult)
         {
            _isWon = false;
         }
         else
         {
            var isSelfDead = SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().IsDead();
            var isOpponentDead = SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser().IsDead();
            if (isSelfDead && !isOpponentDead)
            {
               _isWon = false;
            }
            else if (!isSelfDead && isOpponentDead)
            {
               _isWon = true;
            }
            else if (!isSelfDead && !isOpponentDead)
            {
               // If neither user is dead, the result state was entered without a decided outcome,
               // and this is raised as an exception.
               throw new Exception("invalid status. none of user's life are 0");
            }
            else if (SceneSingleton<BattleGameInfo>.Instance.IsSelfTurn())
            {
               // Both users are dead: the user whose turn it is loses, so a self turn is a defeat
               // and an opponent turn is a win.
               _isWon = false;
            }
            else
            {
               _isWon = true;
            }
         }

         new BattleResultChecker().Put(SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo(), _isWon);
      }

      protected override void _OnEndState(string nextPhase)
      {
         //do nothing
      }

      protected override IEnumerator _Coroutine()
      {
         // The defeated user is the opponent on a win and the self user on a loss; that user gets
         // the lose balloon.
         var defeatedUser = _isWon ? SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser() : SceneSingleton<BattleGameInfo>.Instance.GetSelfUser();
         SceneSingleton<BattleUI>.Instance.GetChatController().ShowAutoChat(ChatBalloon.AutoChatType.Lose, defeatedUser.UserId);

         var menuController = SceneSingleton<BattleUI>.Instance.GetMenuController();
         menuController.HideMenuButton();
         var battleLogController = SceneSingleton<BattleUI>.Instance.GetBattleLogController();
         battleLogController.HideAll();
         
         
         var resultController = SceneSingleton<BattleUI>.Instance.GetBattleResultController();
         var lifeAnimationResult = resultController.PlayLifeAnimation(_isWon);
         // Each animation is awaited before the next starts, so the result animation plays only
         // after the life animation is done.
         while (!lifeAnimationResult.IsDone)
         {
            yield return null;
         }
         
         var result = resultController.PlayResultAnimation();
         while (!result.IsDone)
         {
            yield return null;
         }

         resultController.StartResultFlow();

         //Modeのクリーンナップ
         SceneSingleton<BattleSceneController>.Instance.BattleMode.Close();

         //スキルターゲットのクリーンナップ
         SkillTargetFactory.Clear();
         
         //バトルログの送信
         _SendAnalysisLog();
      }

      private void _SendAnalysisLog()
      {
         var battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
         // Rank, event, colosseum and arena battles log a PVP end entry, while free and private
         // battles log a free match end entry. In both cases the queue is sent at once. Any other
         // type, such as a story battle, sends nothing.
         switch (battleInfo.Type)
         {
            case BattleType.RankBattle:
            case BattleType.EventBattle:
            case BattleType.Colosseum:
            case BattleType.ArenaBattle:
               AnalysisLogManager.Enqueue(AnalysisLog_PVP_END.Create(battleInfo, SceneSingleton<BattleUI>.Instance.RecordKeeper, _isWon));
               AnalysisLogManager.SendQueued();
               break;
            case BattleType.FreeBattle:
            case BattleType.PrivateBattle:
               AnalysisLogManager.Enqueue(AnalysisLog_FREE_MATCH_END.Create(battleInfo, SceneSingleton<BattleUI>.Instance.RecordKeeper, _isWon));
               AnalysisLogManager.SendQueued();
               break;
         }
      }
   }
}

/*
 * Plays the opponent's side as CPU: each turn it waits a short random delay, then runs the AI's
 * Think on a thread-pool thread and applies the resulting action on the main thread through
 * BattleSceneController. UpdateCPU is called every frame, and _isThinking keeps more than one
 * think from being in flight at once. Any exception, whether in thinking, in applying the action
 * or in the stream, falls back to a turn-end action, and every applied action is reported back to
 * the AI with OnActionEnded.
 */
using System;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Model.Battle.CPU;
using static Mana.Model.Config;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
    //--------------------------------------------------------------------------------
    /// <summary>
    /// CPU操作コントローラ
    /// </summary>
    //--------------------------------------------------------------------------------
    public class CPUAIController
    {
        // --------------------------------------------------
        // メンバ変数
        // --------------------------------------------------
        private float        _elapsedTime;  // ターン開始からの経過時間

        /// <summary>
        /// Delay in seconds before the CPU acts each turn, set in TurnStart.
        /// </summary>
        private float        _thinkingTime; // 考える雰囲気を出す用の時間
        
        private BattleSceneController              _battleSceneController;
        /// <summary>
        /// Supplies Think, TurnStart and OnActionEnded; the controller only schedules and applies
        /// its decisions.
        /// </summary>
        private CPUAILogicBase                     _cpuAI;        // CPUAI本体

        /// <summary>
        /// Set when a think is launched and cleared when its result reaches the main thread.
        /// </summary>
        private bool _isThinking;           //　思考中フラグ

        // --------------------------------------------------
        // コンストラクタ
        // --------------------------------------------------
        public CPUAIController( BattleSceneController battleSceneController, CPUAILogicBase cpuAI )
        {
            _battleSceneController       = battleSceneController;
            _cpuAI                       = cpuAI;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// CPU動作初期化
        /// </summary>
        //--------------------------------------------------------------------------------
        public void TurnStart()
        {
            // Resets the delay clock; the wait that follows comes from Random.Next(2, 4), which
            // yields 2 or 3 whole seconds.
            _elapsedTime    = 0;
            
            //　思考待機時間を設ける
            _thinkingTime    = new System.Random().Next( 2, 4 );

            _cpuAI.TurnStart();
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// 毎フレームCPU操作
        /// </summary>
        /// <param name="battleInfo">バトル情報</param>
        //--------------------------------------------------------------------------------
        public void UpdateCPU( BattleInfo battleInfo )
        {
            //　カレントユーザー情報取得
            BattleUser cpuUser = battleInfo.OpponentUser; 

            // Accumulates real frame time, so with a 2-second wait about 120 frames at 60 fps pass
            // before the CPU acts.
            _elapsedTime += Time.deltaTime;

            //　ターン開始からN秒経過するまで待つ
            if ( _elapsedTime < _thinkingTime )
            {
                return;
            }
            
            //　エラー演出中などは後続を行わせない
            if ( _battleSceneController.ViewCommandCount() > 0 )
            {
                // Waits while the scene still has view commands pending, so actions are not issued
                // over running effects.
                return;
            }

            // 思考処理実行済
            if ( _isThinking ) {
                return;
            }
            // Set before scheduling so the following frames return early until the result arrives.
            _isThinking = true;

            /*
             * ある程度思考時間があるとは言え、そこそこ重い処理を行う、且つ何回も呼ばれる
             * 可能性があるため、別スレッドで処理を行う仕組みとした
             * 親スレッドにて思考後のパラメーター加工を行う
             */
            Observable.Create< CPUActionInfo >(
                // 子スレッド
                observer => {
                    CPUActionInfo actionInfo;
                    try {
                        // Runs on the thread pool and reads the same battleInfo the main thread
                        // uses; an exception turns into a turn-end action instead of ending the
                        // stream.
                        actionInfo = _cpuAI.Think( battleInfo );
                    }
                    catch (Exception) {
                        // 例外発生時はターンエンドに逃がして来る
                        actionInfo = CPUActionInfo.CreateTurnEndAction();
                    }
                    // Emits a single action; the subscription below handles it on the main thread.
                    observer.OnNext(actionInfo);
                    return null; // 何もすることないのでnull
                })
                .SubscribeOn(Scheduler.ThreadPool) // 考える時間がかかるのでスレッドプール指定
                .ObserveOnMainThread() // Result reporting on mainthread.
                .Subscribe(actionInfo => {
                    // Cleared first so the next frame may think again once this action is applied.
                    _isThinking = false;
                    if (actionInfo == null) {
                        // 思考結果が無い場合は何もしない
                        return;
                    }
                    // If applying the action throws, the turn is ended instead, so the CPU does
                    // not stall on a bad decision.
                    try {
                        // 思考が終わったらアクション実行
                        _DoAction( battleInfo, cpuUser, actionInfo );
                    }
                    catch(Exception) {
                        // 例外発生時はターンエンドに逃がして来る
                        _DoAction( battleInfo, cpuUser, CPUActionInfo.CreateTurnEndAction() );
                    }
                },error => {
                    // CPU思考処理自体に失敗した場合はターンエンドさせて来る
                    _DoAction( battleInfo, cpuUser, CPUActionInfo.CreateTurnEndAction() );
                });
        }
        
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        [System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
        void _StopThinkProcessWhenDevelop()
        {
            MANA_ASSERT.Fail( ErrorCode.UNEXPECTED_VALUE, "CPU思考処理例外" );
        }

        /// <summary>
        /// Translates the AI decision into the same BattleSceneController calls the player's input
        /// uses, with the opponent's user id. OnActionEnded runs after every branch, including
        /// TurnEnd.
        /// </summary>
        private void _DoAction( BattleInfo battleInfo, BattleUser cpuUser, CPUActionInfo actionInfo )
        {
            switch ( actionInfo.CpuAction )
            {
                case CPUAction.Attack:
                {
                    _battleSceneController.Attack(
                        cpuUser.UserId,
                        actionInfo.AttackerFieldIndex,
                        actionInfo.DropBattleTargetInfo );
                    break;
                }
                case CPUAction.UseCard:
                {
                    //　該当するのは手札のカードのため、ハンドラッピングで受ける必要がある
                    var handCardList              = SceneSingleton< BattleUI >.Instance.GetHandCardController().GetHandCardListByUserId( cpuUser.UserId ) ;
                    // First throws when the hand holds no card with that id; the caller's catch
                    // then falls back to ending the turn.
                    HandCard targetCard  = handCardList.First( card => card.GetCardId() == actionInfo.UseCardInfo.ID );
                    bool result  = _battleSceneController.ValidateUseCard(
                        targetCard.GetSequentialId(),
                        cpuUser.UserId,
                        actionInfo.UseCardInfo.ID,
                        actionInfo.DropBattleTargetInfo );
                    // UseCard runs only when ValidateUseCard accepts the card and drop target; a
                    // rejected card does nothing, and OnActionEnded still runs.
                    if ( result )
                    {
                        _battleSceneController.UseCard(
                                            targetCard.GetSequentialId(),
                                            cpuUser.UserId,
                                            actionInfo.UseCardInfo.ID,
                                            actionInfo.DropBattleTargetInfo,
                                            actionInfo.ChoiceBattleTargetInfo );
                    }
                    break;
                }
                case CPUAction.UseGuardianPower:
                {
                    _battleSceneController.UseGuardianPower(
                        cpuUser.UserId,
                        actionInfo.DropBattleTargetInfo );
                    break;
                }
                case CPUAction.TurnEnd:
                {
                    // Called with false as its second argument.
                    _battleSceneController.TurnEnd( cpuUser.UserId, false );
                    break;
                }
            }
            _cpuAI.OnActionEnded();
        }
    }
}

/*
 * Shows the arena footer's back, battle record and deck card list buttons, each visible only when
 * Show was given an action for it. Show stores the actions, registers OnClickBackButton with
 * BackKeyManager as the base back key, shows or hides the buttons, activates the object and
 * optionally plays a trigger. The public click handlers run their stored action and do nothing
 * when it is null. The back handler also removes the back key registration by its stored sequence
 * number before running the action.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Library.Animation;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Common
{
    /// <summary>
    /// アリーナ フッター
    /// アリーナの画面で共通で表示するフッター
    /// </summary>
    public class ArenaMainFooter : GameBehaviour
    {
        #region 変数

        /// <summary>
        /// 戻るボタン
        /// </summary>
        [SerializeField]
        private PatternButton _backButton;

        /// <summary>
        /// 対戦履歴ボタン
        /// </summary>
        [SerializeField]
        private PatternButton _battleRecordButton;

        /// <summary>
        /// デッキカードリストへ遷移するボタン
        /// </summary>
        [SerializeField]
        private PatternButton _deckCardListButton;

        /// <summary>
        /// アニメーションハンドラ
        /// </summary>
        [SerializeField]
        private AnimatorHandler _animatorHandler;

        /// <summary>
        /// 戻るボタンの動作
        /// </summary>
        Action _onBackButtonClicked;

        /// <summary>
        /// 対戦履歴ボタンの動作
        /// </summary>
        Action _onBattleRecordButtonClicked;

        /// <summary>
        /// デッキカードリストフッターへの遷移ボタンの動作
        /// </summary>
        Action _onDeckCardListButtonClicked;

        /// <summary>
        /// 戻るキーのシーケンス値
        /// </summary>
        uint _backKeySeq = 0;

        /// <summary>
        /// None skips animation in Show and Hide; any other member's name is sent as the trigger
        /// string.
        /// </summary>
        public enum AnimationTrigger
        {
            /// <summary>
            /// 何もしない
            /// </summary>
            None,

            /// <summary>
            /// ガーディアン選択用画面フッターの表示
            /// </summary>
            WaitForGuardianSelectFooter,

            /// <summary>
            /// 表示アニメーション
            /// </summary>
            In,

            /// <summary>
            /// 非表示アニメーション
            /// </summary>
            Out
        };

        #endregion 変数

        #region メソッド

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // 初期化処理は今のところ無し
        }

        /// <summary>
        /// 表示
        /// </summary>
        /// <param name="backButtonAction">戻るボタンの動作</param>
        /// <param name="battleRecordButtonAction">対戦履歴ボタンの動作</param>
        /// <param name="deckCardListButtonAction">デッキカードリストフッターへの遷移ボタンの動作</param>
        /// <param name="trigger">表示アニメーション再生用トリガー</param>
        public void Show(Action backButtonAction = null, Action battleRecordButtonAction = null, Action deckCardListButtonAction = null, AnimationTrigger trigger = AnimationTrigger.None)
        {
            // Actions must be stored before the visibility update, because visibility depends on
            // which actions are non-null. For example, Show(back, null, list) leaves the battle
            // record button hidden.
            _SetButtonAction(backButtonAction, battleRecordButtonAction, deckCardListButtonAction);
            _UpdateButtonActive();
            CachedGameObject.SetActive(true);
            if (trigger != AnimationTrigger.None)
            {
                // The object is activated first, so the trigger plays on an active object.
                _animatorHandler.Play(trigger.ToString());
            }
        }

        /// <summary>
        /// 非表示
        /// </summary>
        /// <param name="trigger">非表示アニメーション再生用トリガー</param>
        public void Hide(AnimationTrigger trigger = AnimationTrigger.None)
        {
            if (trigger != AnimationTrigger.None)
            {
                // Deactivation waits for the animation's completion callback; with None the object
                // is deactivated immediately.
                _animatorHandler.Play(trigger.ToString(), () =>
                {
                    CachedGameObject.SetActive(false);
                });
            }
            else
            {
                CachedGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ボタン表示切り替え処理
        /// 現在設定されているボタン動作の有無を基に判定
        /// </summary>
        private void _UpdateButtonActive()
        {
            // Each button's visibility depends only on its own action being non-null.
            _backButton.CachedGameObject.SetActive(_onBackButtonClicked != null);
            _battleRecordButton.CachedGameObject.SetActive(_onBattleRecordButtonClicked != null);
            _deckCardListButton.CachedGameObject.SetActive(_onDeckCardListButtonClicked != null);
        }

        /// <summary>
        /// 表示時に各ボタンの動作を設定
        /// </summary>
        /// <param name="backButtonAction">戻るボタンの動作</param>
        /// <param name="battleRecordButtonAction">対戦履歴ボタンの動作</param>
        /// <param name="deckCardRecordButtonAction">デッキカードリストフッターへの遷移ボタンの動作</param>
        private void _SetButtonAction(Action backButtonAction = null, Action battleRecordButtonAction = null, Action deckCardRecordButtonAction = null)
        {
            // Every Show replaces all three actions, so any left out become null and their buttons
            // hide.
            _onBackButtonClicked = backButtonAction;
            _onBattleRecordButtonClicked = battleRecordButtonAction;
            _onDeckCardListButtonClicked = deckCardRecordButtonAction;
            // A base back key is registered on every Show, even with no back action; in that case
            // OnClickBackButton just returns. The returned sequence overwrites the previous one,
            // so only the latest registration is known to this footer.
            _backKeySeq = GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(OnClickBackButton, true);
        }

        #region イベント

        /// <summary>
        /// 戻るボタンが押された時
        /// </summary>
        public void OnClickBackButton()
        {
            // With no back action, the back key registration also stays in place.
            if (_onBackButtonClicked == null)
            {
                return;
            }

            // Removal comes before the action, so an action that calls Show again and registers a
            // new key is not undone afterwards.
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
            _onBackButtonClicked();
        }

        /// <summary>
        /// 対戦履歴ボタンが押された時
        /// </summary>
        public void OnClickBattleRecordButton()
        {
            if (_onBattleRecordButtonClicked == null)
            {
                // A missing action makes the button do nothing, although a hidden button would not
                // normally be pressed.
                return;
            }

            _onBattleRecordButtonClicked();
        }

        /// <summary>
        /// デッキカードリストフッターへの遷移ボタンが押された時
        /// </summary>
        public void OnClickDeckCardListButton()
        {
            // The same null guard as the other buttons.
            if (_onDeckCardListButtonClicked == null)
            {
                return;
            }

            _onDeckCardListButtonClicked();
        }

        #endregion イベント

        #endregion メソッド
    }
}

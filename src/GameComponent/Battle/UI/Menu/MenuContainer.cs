/*
 * Shows and hides the battle menu button and turns taps and back-key presses into the
 * onMenuClicked event, but only while the button is enabled. Show plays the Show animation, and in
 * the callback given to the animator it marks the button enabled and registers _OnBackKey as the
 * base back key. ShowWithoutAnimation does both at once. Hide disables the button, deactivates it
 * and removes the back key by the id stored from the last registration, so it is meant to follow
 * one of the show calls.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Library.Animation;

namespace Mana.GameComponent.Battle.UI.Menu
{
    /// <summary>
    /// メニューボタンを管理するクラス
    /// </summary>
    public class MenuContainer : GameBehaviour
    {
        /// <summary>
        /// ボタンが押されたときに叩かれるイベント
        /// </summary>
        public event Action onMenuClicked = () => { };

        //--------------------------------------------------
        // Fields
        //--------------------------------------------------

        /// <summary>
        /// ボタンのステート
        /// </summary>
        private enum _State
        {
            /// <summary>
            /// This is the first member, so it is the default value of _menuButtonState, and clicks
            /// are ignored until a show path enables the button.
            /// </summary>
            Disabled,
            Enabled,
        }

        /// <summary>
        /// トリガー
        /// </summary>
        private enum _Trigger
        {
            Show,
        }

        private AnimatorHandler _animatorHadler;
        private _State _menuButtonState;
        /// <summary>
        /// This holds the id returned by SetBaseBackKey, which Hide passes back to remove that same
        /// registration.
        /// </summary>
        private uint _backKeyId;

        //--------------------------------------------------
        // Unity method
        //--------------------------------------------------

        /// <summary>
        /// 開始処理
        /// </summary>
        private void Awake()
        {
            _animatorHadler = GetComponent<AnimatorHandler>();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize()
        {
            CachedGameObject.SetActive(false);
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            CachedGameObject.SetActive(true);
            // The state changes only in this callback, so ClickMenuButton drops any click made
            // while the Show animation is still playing.
            _animatorHadler.Play(_Trigger.Show.ToString(), () => {
                _menuButtonState = _State.Enabled;
                _backKeyId = GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_OnBackKey, false);
            }, false);
        }

        /// <summary>
        /// アニメーションなしで表示
        /// </summary>
        public void ShowWithoutAnimation()
        {
            CachedGameObject.SetActive(true);
            _menuButtonState = _State.Enabled;

            _backKeyId = GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_OnBackKey, false);
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            _menuButtonState = _State.Disabled;
            CachedGameObject.SetActive(false);

            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeyId);
        }

        /// <summary>
        /// ボタンを押した際の処理
        /// </summary>
        public void ClickMenuButton()
        {
            if (_menuButtonState == _State.Enabled) {
                onMenuClicked();
            }
        }

        /// <summary>
        /// バックキー押下時の処理
        /// </summary>
        private void _OnBackKey()
        {
            // ダブルタップのバグ対策
            if (UnityEngine.Input.touchCount > 0) {
                return;
            }

            // This routes through ClickMenuButton so the Enabled check also applies to the back
            // key.
            ClickMenuButton();
        }
    }
}

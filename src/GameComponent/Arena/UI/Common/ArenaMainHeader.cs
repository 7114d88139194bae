/*
 * Shows the arena screen header: a title, a ruby title and a ticker, each updated only when its
 * key is non-empty. Show plays the In trigger only if the object was inactive, so repeat calls
 * while shown just update the content. Hide always plays Out and deactivates the object in its
 * completion callback.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Common
{
    /// <summary>
    /// アリーナ ヘッダー
    /// アリーナの画面で共通で表示するヘッダー
    /// </summary>
    public class ArenaMainHeader : GameBehaviour
    {
        #region 変数

        /// <summary>
        /// テロッパー
        /// </summary>
        [SerializeField]
        private Ticker _ticker;

        /// <summary>
        /// 画面名テキスト
        /// </summary>
        [SerializeField]
        private Text _titleText;

        /// <summary>
        /// 画面名ルビテキスト
        /// </summary>
        [SerializeField]
        private Text _titleRubyText;

        /// <summary>
        /// アニメーションハンドラ
        /// </summary>
        [SerializeField]
        private AnimatorHandler _animatorHandler;

        /// <summary>
        /// アニメーション再生用トリガー
        /// </summary>
        private enum AnimationTrigger
        {
            /// <summary>
            /// 表示アニメーション
            /// </summary>
            In,

            /// <summary>
            /// 非表示アニメーション
            /// </summary>
            Out,
        }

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
        /// <param name="titleKey">要素に表示するタイトル文字列のKey</param>
        /// <param name="titleRubyKey">要素に表示するタイトルルビ文字列のKey</param>
        /// <param name="tickerKey">要素に表示するテロッパーの画面Key</param>
        public void Show(string titleKey = "", string titleRubyKey = "", string tickerKey = "")
        {
            //非表示時は、指定アニメーション再生（表示）
            if (!CachedGameObject.activeSelf)
            {
                // The object is activated before the In trigger plays.
                CachedGameObject.SetActive(true);
                _animatorHandler.Play(AnimationTrigger.In.ToString());
            }

            // A null or empty key keeps the previous text, so Show() with no arguments re-shows
            // the header unchanged.
            if (!string.IsNullOrEmpty(titleKey))
            {
                _titleText.text = LocalizationManager.Instance.GetText(titleKey);
            }

            if (!string.IsNullOrEmpty(titleRubyKey))
            {
                _titleRubyText.text = LocalizationManager.Instance.GetText(titleRubyKey);
            }
            if (!string.IsNullOrEmpty(tickerKey))
            {
                // The ticker is started only when a ticker key is given; otherwise whatever it was
                // running is left alone.
                _ticker.Run(tickerKey);
            }
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            // Out is played even if the header is already inactive; deactivation waits for its
            // callback.
            _animatorHandler.Play(AnimationTrigger.Out.ToString(), () =>
            {
                CachedGameObject.SetActive(false);
            });
        }

        #endregion メソッド
    }
}

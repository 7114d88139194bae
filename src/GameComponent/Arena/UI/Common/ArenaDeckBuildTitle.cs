/*
 * Shows a localized title while an arena deck is being built, optionally playing an animator
 * trigger named after an AnimationTrigger value. Show sets the text and activates the object
 * before the trigger plays. Hide with a trigger deactivates the object only in the animation's
 * completion callback; with None it deactivates at once. _titleImage is not changed by these
 * methods.
 */
using Mana.GameComponent.Common;
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Common
{
    /// <summary>
    /// アリーナ デッキ構築タイトル
    /// アリーナのデッキ構築中に表示するタイトル
    /// </summary>
    public class ArenaDeckBuildTitle : GameBehaviour
    {
        #region 変数

        /// <summary>
        /// タイトルテキスト
        /// </summary>
        [SerializeField]
        private Text _titleText;

        /// <summary>
        /// タイトル画像
        /// </summary>
        [SerializeField]
        private Image _titleImage;

        /// <summary>
        /// アニメーションハンドラ
        /// </summary>
        [SerializeField]
        private AnimatorHandler _animatorHandler;

        /// <summary>
        /// アニメーション再生用トリガー
        /// </summary>
        public enum AnimationTrigger
        {
            /// <summary>
            /// 何もしない
            /// </summary>
            None,

            /// <summary>
            /// 表示アニメーション
            /// </summary>
            In,

            /// <summary>
            /// 非表示アニメーション
            /// </summary>
            Out,

            /// <summary>
            /// ガーディアン選択用画面の表示
            /// </summary>
            WaitForGuardianSelectTitle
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
        /// <param name="textKey">タイトルのテキストキー</param>
        /// <param name="trigger">表示アニメーション再生用トリガー</param>
        public void Show(string textKey, AnimationTrigger trigger = AnimationTrigger.None)
        {
            // The key is resolved again on each Show, so calling Show again with another key
            // replaces the text.
            _titleText.text = LocalizationManager.Instance.GetText(textKey);
            CachedGameObject.SetActive(true);

            // None means no animation. For any other member, its name is the trigger string sent
            // to the handler.
            if (trigger != AnimationTrigger.None)
            {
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
                // The object stays active while the hide animation plays and is deactivated in its
                // completion callback.
                _animatorHandler.Play(trigger.ToString(), () =>
                {
                    CachedGameObject.SetActive(false);
                });
            }
            else
            {
                // With no trigger there is nothing to wait for, so the object is deactivated
                // immediately.
                CachedGameObject.SetActive(false);
            }
        }

        #endregion メソッド
    }
}

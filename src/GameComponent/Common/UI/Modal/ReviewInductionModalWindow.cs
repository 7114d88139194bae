/*
 * Modal offering review, feedback and cancel buttons. The review and feedback buttons only raise
 * their events and leave the window open, while cancel hides it through the base window's hide
 * path.
 */
using Mana.Framework.GameComponent;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Modal
{
    /// <summary>
    /// レビュー促進モーダル.
    /// </summary>
    public class ReviewInductionModalWindow : ModalWindow
    {
        /// <summary>
        /// 「レビューする」ボタン押下時に呼ばれる処理を登録.
        /// </summary>
        public event System.Action onReviewClicked = () => { };

        /// <summary>
        /// 「ご意見・ご感想」ボタン押下時に呼ばれる処理を登録.
        /// </summary>
        public event System.Action onFeedbackClicked = () => { };

        /// <summary>
        /// 「レビューする」ボタンのタップ処理.
        /// </summary>
        public void ClickReviewButton()
        {
            // Both events start with an empty handler, so invoking them works even when nothing
            // has subscribed.
            onReviewClicked();
        }

        /// <summary>
        /// 「ご意見・ご感想」ボタンのタップ処理.
        /// </summary>
        public void ClickFeedbackButton()
        {
            onFeedbackClicked();
        }

        /// <summary>
        /// 「キャンセル」ボタンのタップ処理.
        /// </summary>
        public void ClickCancelButton()
        {
            this.Hide();
        }
    }
}

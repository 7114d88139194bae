/*
 * Shows and hides the target-choice overlay and hands touch handling to
 * ChoiceTargetContainerTouchHandler. The expected order has three steps. Open shows the input area
 * and starts the select-target sound. StartWaitForChoosing shows the cancel button and puts the
 * touch handler into its waiting state. Close undoes both and then runs the end callback. A tap on
 * the cancel button is passed out through onClickCancelButton.
 */
using UnityEngine;
using System;
using UI = Mana.GameComponent.Common.UI;
using Sound = Mana.GameComponent.Common.Sound;

using Mana.Library;

namespace Mana.GameComponent.Battle.UI.ChoiceTarget
{
    //------------------------------ ChoiceTargetContainer -------------------------
    /// <summary>
    /// 対象選択UI
    /// </summary>
    public class ChoiceTargetContainer : GameBehaviour
    {
        #region field
        /// <summary>
        /// 入力受付UI
        /// </summary>
        [SerializeField]
        GameObject _choiceInputArea = null;

        /// <summary>
        /// 対象選択をキャンセルするボタン
        /// </summary>
        [SerializeField]
        GameObject _cancelButton = null;

        /// <summary>
        /// 入力受付UIのタッチハンドラ
        /// </summary>
        [SerializeField]
        ChoiceTargetContainerTouchHandler _choiceInputAreaTouchHandler = null;
        #endregion

        #region event
        /// <summary>
        /// Has no default handler, so ClickCancelButton expects at least one subscriber.
        /// </summary>
        public event Action onClickCancelButton;
        #endregion

        #region method
        /// <summary>
        /// 対象選択開始処理。
        /// </summary>
        public void Open()
        {
            // UI表示開始
            _choiceInputArea.SetActive(true);
            CachedGameObject.SetActive(true);

            // 対象選択開始SE
            TeldaRel.Singleton<Sound.GameAudioManager>.Instance.PlaySE(Sound.GameAudioManager.BankType.SE_Common, "btl_056_select_target");
        }

        /// <summary>
        /// カードを選んで「このカード」のボタンを押すところの処理
        /// </summary>
        public void StartWaitForChoosing()
        {
            // キャンセルボタン有効化
            _cancelButton.SetActive(true);

            // From here on, the touch handler reports taps on the area through its onChoice event.
            _choiceInputAreaTouchHandler.OnEnterWaitForChoosing();
        }

        /// <summary>
        /// フィールド上のセルを選ぶところのフロー。
        /// </summary>
        /// <param name="selectCallback"></param>
        public void ChoiceTarget(Action selectCallback)
        {
            CallbackUtil.Run(selectCallback);
        }

        /// <summary>
        /// 対象選択終了処理。
        /// </summary>
        public void Close(Action endCallback)
        {
            // キャンセルボタン無効化
            _cancelButton.SetActive(false);
            // The touch handler returns to its default state before the area is hidden, so taps no
            // longer produce onChoice.
            _choiceInputAreaTouchHandler.OnExitWaitForChoosing();

            // UI表示終了
            _choiceInputArea.SetActive(false);
            // The container itself goes inactive. endCallback is invoked below without a null
            // check, so callers must pass one.
            CachedGameObject.SetActive(false);

            // 対象選択開始SEを停止
            TeldaRel.Singleton<Sound.GameAudioManager>.Instance.StopSE(Sound.GameAudioManager.BankType.SE_Common, "btl_056_select_target");

            // 対象選択終了コールバックを実行
            endCallback();
        }

        /// <summary>
        /// 対象選択キャンセルボタンタップ時
        /// </summary>
        public void ClickCancelButton()
        {
            onClickCancelButton();
        }
        #endregion
    }
}

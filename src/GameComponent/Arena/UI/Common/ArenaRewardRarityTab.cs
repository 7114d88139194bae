/*
 * A rarity tab for the reward screen that styles itself from its on/off state. The selected tab
 * gets _disabledColor, its arrow and a disabled button; an unselected tab gets _normalColor, no
 * arrow and an enabled button. A click first clears TouchGuardManager with an empty key and then
 * runs the base tab handling. A value change runs the base handler and then redraws.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Common
{
    /// <summary>
    /// ウォーハウス報酬 レアリティータブ
    /// </summary>
    public class ArenaRewardRarityTab : Tab
    {
        /// <summary>
        /// 通常の文字色
        /// </summary>
        [SerializeField]
        private Color _normalColor;

        /// <summary>
        /// タブ選択中の文字色
        /// </summary>
        [SerializeField]
        private Color _disabledColor;

        /// <summary>
        /// タブの文字
        /// </summary>
        [SerializeField]
        private Image _targetImage;

        /// <summary>
        /// タブを開いていることを伝える矢印
        /// </summary>
        [SerializeField]
        private GameObject _arrowImageObject;

        /// <summary>
        /// ボタン
        /// </summary>
        [SerializeField]
        private PatternButton _patternButton;

        /// <summary>
        /// タブがクリックされた時の処理
        /// </summary>
        public override void OnTabClick()
        {
            // TouchGuardManager is cleared before base.OnTabClick runs.
            GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
            base.OnTabClick();
        }

        /// <summary>
        /// 表示の更新をする
        /// </summary>
        public void UpdateView()
        {
            if (IsOn)
            {
                // The selected tab uses _disabledColor, described by its field comment as the
                // colour for the selected tab.
                _targetImage.color = _disabledColor;
            }
            else
            {
                _targetImage.color = _normalColor;
            }

            _arrowImageObject.SetActive(IsOn);
            // !IsOn disables the button of the open tab and enables it on the others.
            _patternButton.SetButtonEnabled(!IsOn, true);
        }

        /// <summary>
        /// チェックの状態が変わったときのイベント
        /// </summary>
        /// <param name="tab">タブ</param>
        protected override void _OnValueChanged(Tab tab)
        {
            // The redraw follows the base handler, so it reflects the state the base leaves
            // behind.
            base._OnValueChanged(tab);
            UpdateView();
        }
    }
}

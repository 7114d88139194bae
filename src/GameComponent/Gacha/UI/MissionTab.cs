/*
 * A tab that restyles itself whenever its on-state changes. The selected tab gets _disabledColor,
 * shows its arrow and disables its button, while unselected tabs get _normalColor, hide the arrow
 * and keep the button enabled.
 */
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI
{
    public class MissionTab : Tab
    {
        [SerializeField]
        private Color _normalColor;
        [SerializeField]
        private Color _disabledColor;
        [SerializeField]
        private Image _targetImage;

        [SerializeField]
        private GameObject _arrowImageObject;

        [SerializeField]
        private PatternButton _patternButton;

        [SerializeField]
        private int _index;

        public int Index
        {
            get { return _index; }
        }

        public PatternButton PatternButton {
            get { return _patternButton; }
        }

        /// <summary>
        /// Each target is optional and skipped when unassigned. This can also be called directly to
        /// sync the look with IsOn.
        /// </summary>
        public void UpdateView()
        {
            if (_targetImage != null)
            {
                if (IsOn)
                {
                    _targetImage.color = _disabledColor;
                }
                else
                {
                    _targetImage.color = _normalColor;
                }
            }

            if (_arrowImageObject != null)
            {
                _arrowImageObject.SetActive(IsOn);
            }

            if (_patternButton != null)
            {
                _patternButton.SetButtonEnabled(!IsOn);
            }
        }

        protected override void _OnValueChanged(Tab tab)
        {
            // The base handling runs first, and then the look is refreshed from IsOn.
            base._OnValueChanged(tab);

            UpdateView();
        }
    }
}

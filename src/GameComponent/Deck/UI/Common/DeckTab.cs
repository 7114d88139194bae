/*
 * A deck screen tab that keeps its look in step with its on state. The selected tab takes the
 * disabled color, shows its arrow and disables its button, while other tabs use the normal color.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Common
{
    public class DeckTab : Tab
    {
        #region SerializeField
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
        #endregion

        public override void OnTabClick()
        {
            // TouchGuardManager is cleared, keyed by an empty string, before the base Tab click
            // handling runs.
            GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
            base.OnTabClick();
        }

        public void UpdateView()
        {
            if (IsOn)
            {
                _targetImage.color = _disabledColor;
            }
            else
            {
                _targetImage.color = _normalColor;
            }

            _arrowImageObject.SetActive(IsOn);

            // The selected tab's button is disabled, so it cannot be pressed again while it is on.
            _patternButton.SetButtonEnabled(!IsOn);
        }

        protected override void _OnValueChanged(Tab tab)
        {
            base._OnValueChanged(tab);
            // Runs after the base handler, so UpdateView reads whatever state that handler leaves.
            UpdateView();
        }
    }
}

/*
 * Sets the ticker label to the localized text for a key, as the mulligan window does for its
 * select and wait messages.
 */
using Mana.Framework.GameComponent;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Mulligan
{
    public class MulliganTickerContainer : GameBehaviour
    {
        [SerializeField]
        private Text _tickerText;

        public void SetTickerTextKey(string textKey)
        {
            string text = GameSingleton<LocalizationManager>.Instance.GetText(textKey);
            _tickerText.text = text;
        }
    }
}	

/*
 * Shows a deck-reset confirmation with the deck's name and passes Yes and No clicks on through two
 * events. Both events start with an empty handler, so the click methods can invoke them even when
 * nothing has subscribed.
 */
using System;
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Modal
{
    public class DeckResetConfirmModalWindow : ModalWindow
    {
        [SerializeField]
        private Text _deckNameText;

        public event Action onYesButtonClicked = () => { };

        public event Action onNoButtonClicked = () => { };

        // ---------------------------------
        // ---- Public method
        // ---------------------------------

        /// <summary>
        /// ウィンドウの表示
        /// </summary>
        public void Show(string deckName)
        {
            // The name is set before the base Show so the text is already in place when the window
            // opens.
            this._deckNameText.text = deckName;
            this.Show();
        }

        /// <summary>
        /// Yesボタン
        /// </summary>
        public void ClickYesButton()
        {
            this.onYesButtonClicked();
        }

        /// <summary>
        /// Noボタン
        /// </summary>
        public void ClickNoButton()
        {
            this.onNoButtonClicked();
        }
    }
}

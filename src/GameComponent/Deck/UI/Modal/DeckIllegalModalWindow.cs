/*
 * Modal window that raises yes and no events when its click methods run, and lets outside code
 * close it immediately.
 */
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Deck.UI.Modal
{
    /// <summary>
    ///     デッキの保存理由が不正なダイアログ
    /// </summary>
    public class DeckIllegalModalWindow : ModalWindow
    {
        /// <summary>
        /// Empty starting handlers make clicks do nothing, rather than throw, when nobody has
        /// subscribed.
        /// </summary>
        private static void _(){}
        public event System.Action onYesButtonClicked = _;
        private static void __(){}
        public event System.Action onNoButtonClicked = __;

        public void ClickYesButton()
        {
            this.onYesButtonClicked();
        }

        public void ClickNoButton()
        {
            this.onNoButtonClicked();
        }

        public void CloseImmediately()
        {
            this._CloseImmediately();
        }
    }
}

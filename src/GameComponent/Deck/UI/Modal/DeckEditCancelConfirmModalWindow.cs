/*
 * Modal window that forwards yes and no clicks to subscribers as events, and overrides Hide to
 * close without delay.
 */
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Deck.UI.Modal
{
	/// <summary>
	///     デッキ編集キャンセル確認ダイアログ
	/// </summary>
	public class DeckEditCancelConfirmModalWindow : ModalWindow
	{
		/// <summary>
		/// Empty default handlers keep the events from throwing when clicked before anyone
		/// subscribes.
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

		public override void Hide()
		{
			this._CloseImmediately();
		}
	}
}

using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Deck.UI.Modal
{
	/// <summary>
	///     デッキのヘルプダイアログ
	/// </summary>
	public class DeckHelpModalWindow : ModalWindow
	{
	}
}

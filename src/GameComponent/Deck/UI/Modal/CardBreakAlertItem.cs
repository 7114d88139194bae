using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Modal
{
	/// <summary>
	/// カード使用警告一覧の項目
	/// </summary>
	public class CardBreakAlertItem : GameBehaviour
	{
		/// <summary>
		/// One row in the card use warning list, showing only a deck name.
		/// </summary>
		[SerializeField]
		private Text _deckNameText;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="deckName">デッキ名</param>
		public void Initialize(string deckName)
		{
			_deckNameText.text = deckName;
		}
	}
}

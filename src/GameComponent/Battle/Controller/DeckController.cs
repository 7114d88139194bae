/*
 * Passes deck display updates to two containers, one for each side. The remaining count goes only
 * to the side chosen by isSelf, while show and hide always act on both sides together.
 */
using UnityEngine;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Deck;

namespace Mana.GameComponent.Battle.Controller
{
	/// <summary>
	/// 山札のControllerクラス
	/// </summary>
	public class DeckController : GameBehaviour
	{	
		[SerializeField]
		private DeckContainer _selfDeckContainer;

		[SerializeField]
		private DeckContainer _opponentDeckContainer;

		/// <summary>
		/// 残りの山札の枚数を設定する
		/// </summary>
		/// <param name="isSelf">If set to <c>true</c> is self.</param>
		/// <param name="remainNum">Remain number.</param>
		public void SetRemainNum(bool isSelf, int remainNum)
		{
			// When the flag is false, the count goes to the opponent's container.
			if (isSelf)
			{
				_selfDeckContainer.SetRemainCardNum(remainNum);
			}
			else
			{
				_opponentDeckContainer.SetRemainCardNum(remainNum);
			}
		}

		public void ShowDeck()
		{
			_selfDeckContainer.Show();
			_opponentDeckContainer.Show();
		}

		public void HideDeck()
		{
			_selfDeckContainer.Hide();
			_opponentDeckContainer.Hide();
		}
	}
}

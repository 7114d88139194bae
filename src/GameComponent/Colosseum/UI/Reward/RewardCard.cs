/*
 * Holds the CardInfo given to SetCard and passes it to OnClickEvent listeners when OnClicked runs.
 */
using System;
using Mana.GameComponent.Colosseum.UI.Reward;
using Mana.Model.Card;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.UI.Reward
{
	public class RewardCard : GameBehaviour
	{
		private CardInfo _cardInfo;

		/// <summary>
		/// The event starts with an empty handler, so raising it with no subscribers does not
		/// throw.
		/// </summary>
		public event Action<CardInfo> OnClickEvent = delegate (CardInfo a) {
		};

		public void SetCard(CardInfo cardInfo)
		{
			this._cardInfo = cardInfo;
		}

		public void OnClicked()
		{
			this.OnClickEvent (_cardInfo);
		}
	}
}

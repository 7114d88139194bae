/*
 * Holds the mulligan cards in fixed container slots and reveals them one at a time.
 * AddMulliganCard spawns the cards inactive, ShowCards starts the area animation, and each
 * OnCardAppeared call activates the next card and shows it from the stored starting point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mana.Repository;
using Mana.Library.Animation;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Battle.UI.Mulligan
{
	/// <summary>
	/// マリガンカードエリア
	/// </summary>
	[RequireComponent (typeof (AnimatorHandler))]
	public class MulliganCardArea : GameBehaviour
	{
		/// <summary>
		/// トリガー名
		/// </summary>
		private enum _Trigger
		{
			DrawMulliganCards,
		}
      
		/// <summary>
		/// There is one slot per card, and the number of slots caps how many cards AddMulliganCard
		/// spawns.
		/// </summary>
		[SerializeField]
		private List<Transform> _cardContainerTransformList;

		private GameObject _mulliganCardPrefab;
		private List<MulliganCard> _mulliganCardList = new List<MulliganCard> ();
		private int _cardIndex;
		private Vector3 _fromPosition;
		private AnimatorHandler _animatorHandler;

		private void Awake()
		{
			_animatorHandler = GetComponent<AnimatorHandler> ();
		}

		#region Method
		public void Initialize(GameObject mulliganCardPrefab)
		{
			_mulliganCardPrefab = mulliganCardPrefab;
		}

		public void AddMulliganCard(List<uint> cardIdList)
		{
			// Containerに置けるカードは3枚もしくは4枚
			int index = 0;
			foreach (var cardId in cardIdList) {
				// Ids beyond the last slot are dropped: for example, four ids with three slots
				// spawn three cards.
				if (index >= _cardContainerTransformList.Count) {
					return;
				}
				var containertransform = _cardContainerTransformList [index];
				var cardUI = CommonUITools.SpawnPrefab<MulliganCard> (_mulliganCardPrefab, containertransform);
				cardUI.Initialize (cardId);
				// Cards are spawned hidden so that OnCardAppeared can reveal them in order.
				cardUI.CachedGameObject.SetActive (false);
				_mulliganCardList.Add (cardUI);
				index++;
			}
		}

		public void ShowCards(Vector3 fromPosition, Action callback)
		{
			_fromPosition = fromPosition;
			_animatorHandler.Play (_Trigger.DrawMulliganCards.ToString (), callback);
		}

		public void OnCardAppeared()
		{
			// Calls made after the last card has appeared do nothing.
			if (_cardIndex >= _mulliganCardList.Count) {
				return;
			}
			var card = _mulliganCardList [_cardIndex];
			card.CachedGameObject.SetActive (true);
			card.Show (_fromPosition);
			_cardIndex++;
		}

		public List<MulliganCard> GetMulliganCardList()
		{
			// This returns the live list, not a copy.
			return _mulliganCardList;
		}
		#endregion

	}
}

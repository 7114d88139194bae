/*
 * Spawns a single UICard under its container and initializes it from a card id. Each call spawns
 * another card, and the field keeps only the latest one.
 */
using UnityEngine;
using Mana.Model.Battle;
using Mana.Library.Animation;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Battle.BattleAnimation {
	public class HandCardFullAnimation : GameBehaviour {
		[SerializeField] private GameObject _uiCardPrefab;
		[SerializeField] private Transform _cardContainerTransform;

		private UICard _uiCard;

		public void Initialize(uint cardId) {
			var uiCardObject = CommonUITools.SpawnPrefab(_uiCardPrefab, _cardContainerTransform);
			_uiCard = uiCardObject.GetComponent<UICard>();
			_uiCard.Initialize(cardId);
		}
	}
}

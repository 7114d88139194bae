/*
 * Forwards clicks as onClickPresentBoxButton only after Initialize has run, and shows a badge with
 * the number of presents not yet received.
 */
using MIDEFEN.Domain.TransactionObject.Response;
using UnityEngine;
using System;
using System.Collections.Generic;
using TeldaRel.Transaction;
using Mana.GameComponent.Common.UI.Badge;
using Mana.GameComponent.Common.UI;
using Mana.Framework.GameComponent;
using System.Linq;

namespace Mana.GameComponent.MainMenu.UI {
	public class PresentBoxButton : GameBehaviour {
		[SerializeField]
		private Badge _badge;

		private bool _isInititalized;

		public event Action onClickPresentBoxButton;


		public void Initialize() {
			_isInititalized = true;
		}

		public void SetBadgeCount(List<Inventory> inventryList) {
			// Counts inventories whose ReceivedAt is earlier than CreatedAt, which the badge
			// treats as not received.
			int badgeCount = inventryList.Count (inventory => inventory.ReceivedAt.Value.ToDateTime () < inventory.CreatedAt.ToDateTime ());
			_badge.SetBadgeCount (badgeCount);
		}
		
		public void OnClickPresentBoxButton() {
			// Clicks before Initialize are dropped.
			if (!_isInititalized) {
				return;
			}
			onClickPresentBoxButton ();
		}
	}
}

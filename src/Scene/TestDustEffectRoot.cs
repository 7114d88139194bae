/*
 * Shows the two card list toast windows on demand. Start creates the localization singleton and
 * initializes the modal window manager. After that, each public method fetches its window from the
 * manager and shows it.
 */
using UnityEngine;

using Mana.GameComponent;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.Framework.GameComponent;

namespace Mana.Scene {
	public class TestDustEffectRoot : GameBehaviour {

		[SerializeField] private ModalWindowManager _modalWindowManager;

		// Use this for initialization
		void Start () {
			GameSingleton<LocalizationManager>.CreateInstance ();
			_modalWindowManager.Initialize ();
		}

		public void ShowCardListBreakToastModalWindow () {
			_modalWindowManager.Get<CardListBreakToastWindow> ().Show (10);
		}

		public void ShowCardListCreateToastWindow () {
			_modalWindowManager.Get<CardListCreateToastWindow> ().Show ("カード名");
		}

	}

}

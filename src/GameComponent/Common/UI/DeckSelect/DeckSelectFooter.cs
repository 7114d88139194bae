/*
 * Keeps the match mode passed to the last Show and sends it with back and deck-edit clicks, so
 * their handlers get the mode the footer was opened for.
 */
using System;
using Mana.Framework.GameComponent;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.DeckSelect
{
	public class DeckSelectFooter : GameBehaviour
	{
        public event Action<PvPViewState.MatchMode> onBackClicked = (a) => {};
        public event Action<PvPViewState.MatchMode> onDeckEditClicked = (a) =>{};

        public PvPViewState.MatchMode CurrentMatchMode { get; private set; }

		public void Initialize()
		{
		}

		public void Show(PvPViewState.MatchMode matchMode)
		{
			// Stays as it is after Hide, so clicks keep reporting the last mode shown.
			CurrentMatchMode = matchMode;
			CachedGameObject.SetActive(true);
		}

		public void Hide()
		{
			CachedGameObject.SetActive(false);
		}

		public void OnBackClicked()
		{
            onBackClicked(CurrentMatchMode);
		}
        
        public void ClickDeckEditButton()
        {
            onDeckEditClicked(CurrentMatchMode);
        }
        
    }
}

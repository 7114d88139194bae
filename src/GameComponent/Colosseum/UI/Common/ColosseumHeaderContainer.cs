/*
 * Sets the Colosseum header's ticker message, title and ruby title from a display state. Show
 * stores the state, activates the object and then syncs the view, so the texts match the state
 * passed last.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Common
{
	public class ColosseumHeaderContainer : GameBehaviour
	{
		[SerializeField]
		private Ticker _ticker;
		[SerializeField]
		private Text _titleText;
		[SerializeField]
		private Text _titleRubyText;
		/// <summary>
		/// State passed to the latest Show; only _SyncView reads it.
		/// </summary>
		private ViewState.DisplayState _displayState;

		public void Initialize()
		{
		}

		public void Show(ViewState.DisplayState displayState)
		{
			this._displayState = displayState;
			base.CachedGameObject.SetActive(true);
			this._SyncView();
		}

		private void _SyncView()
		{
			// States other than Main and DeckSelect match no case, so the ticker and both texts
			// keep whatever the previous sync set.
			switch (this._displayState)
			{
			case ViewState.DisplayState.Main:
				this._ticker.Run("COLOSSEUM_TICKER_RANK_LANDING", new string[0]);
				this._titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("COLOSSEUM_LANDING_TITLE", new object[0]);
				this._titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("COLOSSEUM_LANDING_TITLE_RUBY", new object[0]);
				break;
			case ViewState.DisplayState.DeckSelect:
				this._ticker.Run("COLOSSEUM_TICKER_COMMON_DECK_CHOICE", new string[0]);
				this._titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("COLOSSEUM_DECK_SELECT_TITLE", new object[0]);
				this._titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("COLOSSEUM_DECK_SELECT_TITLE_RUBY", new object[0]);
				break;
			}
		}
	}
}

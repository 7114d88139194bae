/*
 * Drives the deck scene footer. Show records a display state and clears the back, main and
 * deck-card-list callbacks. It then sets which buttons are visible and the main button's localized
 * label for that state, and re-enables the main button. Callers attach actions afterwards through
 * the Set...Action methods, and each Click method runs its stored action or does nothing while it
 * is null. The back action is also registered with BackKeyManager, and the returned sequence is
 * kept so a click can remove that registration before running the action.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Main
{
	/// <summary>
	/// デッキメインのフッター部分UI.
	/// </summary>
	public class DeckMainFooter : GameBehaviour
	{
		/// <summary>
		/// Localization keys for the main button label. _SyncView picks one per display state and
		/// copies the same text to the disabled-look label.
		/// </summary>
		private const string _DECK_EDIT_TEXT_KEY = "DECK_SCENE_DECK_EDIT";
		private const string _DECK_EDIT_FIX_TEXT_KEY = "DECK_SCENE_DECK_EDIT_FIX";
		private const string _ALLIANCE_FIX_TEXT_KEY = "DECK_SCENE_ALLIANCE_FIX";
		private const string _GUARDIAN_FIX_TEXT_KEY = "DECK_SCENE_GUARDIAN_FIX";
		private const string _USE_RECIPE_TEXT_KEY = "DECK_SCENE_DECK_RECIPE_MAIN_BUTTON_NAME_USE_RECIPE";
		private const string _BREAK_ALL_CARD_TEXT_KEY = "DECK_SCENE_CARD_LIST_MAIN_BUTTON_NAME_ALL_BREAK";

		[SerializeField]
		private PatternButton _backButton;
		[SerializeField]
		private PatternButton _mainButton;
		[SerializeField]
		private PatternButton _deckCardListButton;
		[SerializeField]
		private Text _mainButtonText;
		[SerializeField]
		private Text _mainButtonDisableText;
		[SerializeField]
		private PatternButton _searchButton;

		private System.Action _onSearchButtonClicked;
		private System.Action _onBackButtonClicked;
		private System.Action _onMainButtonClicked;
		private System.Action _onDeckCardListButtonClicked;

		private Stack<System.Action> _mainButtonActionStack = new Stack<System.Action>();
		private Stack<System.Action> _backButtonActionStack = new Stack<System.Action>();

		/// <summary>
		/// Set by Show and read only by _SyncView to choose button visibility and the main button
		/// label.
		/// </summary>
		private ViewState.DisplayState _displayState;
		/// <summary>
		/// Sequence returned by SetBaseBackKey and later passed to RemoveIfContains. Each
		/// SetBackButtonAction call overwrites it with the newest registration.
		/// </summary>
		private uint _backKeySeq;

		public void Initialize()
		{
		}

		/// <summary>
		/// 表示.
		/// </summary>
		/// <param name="displayState">Display state.</param>
		public void Show( ViewState.DisplayState displayState )
		{
			_displayState = displayState;
			// Callbacks are reset on every Show, so actions from the previous state cannot fire in
			// the new one. The search callback is not reset here and carries over.
			_onBackButtonClicked = null;
			_onMainButtonClicked = null;
			_onDeckCardListButtonClicked = null;

			CachedGameObject.SetActive( true );
			_SyncView();
			// Re-enables the main button on every Show, undoing any disable left over from an
			// earlier state.
			SetMainButtonEnabled( true, true );
		}

		public void Hide()
		{
			CachedGameObject.SetActive( false );
		}

		/// <summary>
		/// メインボタンactiveの設定.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetMainButtonActive( bool isActive )
		{ 
			_mainButton.CachedGameObject.SetActive( isActive );
		}
		/// <summary>
		/// バックボタンactiveの設定.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetBackButtonActive( bool isActive )
		{ 
			_backButton.CachedGameObject.SetActive( isActive );
		}
		/// <summary>
		/// メインボタンのenable設定.
		/// </summary>
		/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
		public void SetMainButtonEnabled( bool isEnabled, bool withAnimation = true )
		{
			_mainButton.SetButtonEnabled( isEnabled, withAnimation );
		}

		/// <summary>
		/// Visibility here depends only on which callbacks are non-null, so it overrides the
		/// per-state layout from _SyncView. Call it after the Set...Action calls; called right
		/// after Show, it hides main, back and card-list, because Show nulled their callbacks. The
		/// search button is left as it is.
		/// </summary>
		public void UpdateButtonActive()
		{
			_mainButton.CachedGameObject.SetActive( _onMainButtonClicked != null );
			_backButton.CachedGameObject.SetActive( _onBackButtonClicked != null );
			_deckCardListButton.CachedGameObject.SetActive( _onDeckCardListButtonClicked != null );
		}

		/// <summary>
		/// メインボタンのアクションを設定.
		/// </summary>
		/// <param name="mainButtonAction">Main button action.</param>
		public void SetMainButtonAction(System.Action mainButtonAction)
		{
			_onMainButtonClicked = mainButtonAction;
		}

		/// <summary>
		/// バックボタンのアクションを設定.
		/// </summary>
		/// <param name="backButtonAction">Back button action.</param>
		public void SetBackButtonAction( System.Action backButtonAction )
		{
			_onBackButtonClicked = backButtonAction;
			// Passing a null action still registers ClickBackButton with the back key manager, and
			// that handler then returns early.
			_backKeySeq = GameSingleton<BackKeyManager>.Instance.SetBaseBackKey( ClickBackButton, true );
		}

		/// <summary>
		/// サーチボタンのアクションを設定.
		/// </summary>
		/// <param name="searchButtonAction">Search button action.</param>
		public void SetSearchButtonAction( System.Action searchButtonAction )
		{
			_onSearchButtonClicked = searchButtonAction;
		}

		/// <summary>
		/// デッキカードリストボタン（保有カードからデッキの投入カード一覧へ）のアクションを設定
		/// </summary>
		/// <param name="deckCardListButtonAction">Deck card list button action</param>
		public void SetDeckCardListButtonAction( System.Action deckCardListButtonAction )
		{
			_onDeckCardListButtonClicked = deckCardListButtonAction;
		}
			
		/// <summary>
		/// バックボタンのクリック時処理.
		/// </summary>
		public void ClickBackButton()
		{
			// This guard also makes a back key press do nothing once Show has cleared the action.
			if(_onBackButtonClicked == null)	return;
			// The registration is removed before the action runs. If the action calls
			// SetBackButtonAction, its new sequence is stored after this removal and so stays
			// registered.
			GameSingleton<BackKeyManager>.Instance.RemoveIfContains( _backKeySeq );
			_onBackButtonClicked();
		}

		/// <summary>
		/// メインボタンのクリック時処理.
		/// </summary>
		public void ClickMainButton()
		{
			if(_onMainButtonClicked == null)	return;
			_onMainButtonClicked();
		}

		/// <summary>
		/// サーチボタンのクリック時処理.
		/// </summary>
		public void ClickSearchButton()
		{
			if(_onSearchButtonClicked == null)	return;
			_onSearchButtonClicked();
		}

		/// <summary>
		/// デッキカードリストのクリック時処理.
		/// </summary>
		public void ClickDeckCardListButton()
		{
			if(_onDeckCardListButtonClicked == null)	return;
			_onDeckCardListButtonClicked();
		}

		//---------------------------
		// private methods
		//---------------------------
		private void _SyncView()
		{
			// Every listed state shows the back button, and any state not listed leaves all
			// buttons unchanged. Example: DeckRecipeList shows back and search but hides main and
			// card list. DeckEdit shows back, main with the edit-fix label, and search.
			switch( _displayState )
			{
			// デッキランディング
			case ViewState.DisplayState.DeckLanding:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( false );
				_searchButton.CachedGameObject.SetActive( false );
				_deckCardListButton.CachedGameObject.SetActive( false );
				break;
			}
			// デッキ一覧
			case ViewState.DisplayState.DeckSelect:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( false );
				_searchButton.CachedGameObject.SetActive( false );
				_deckCardListButton.CachedGameObject.SetActive( false );
				break;
			}
			// デッキ詳細（読み取り専用）
			case ViewState.DisplayState.DeckDetail:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( true );
				_mainButtonText.text = LocalizationManager.Instance.GetText( _DECK_EDIT_TEXT_KEY );
				// The disabled-look label is kept identical to the enabled label, so both read the
				// same text whichever one is displayed.
				_mainButtonDisableText.text = _mainButtonText.text;
				_searchButton.CachedGameObject.SetActive( false );
				_deckCardListButton.CachedGameObject.SetActive( true );
				break;
			}
			// デッキ編集
			case ViewState.DisplayState.DeckEdit:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( true );
				_mainButtonText.text = LocalizationManager.Instance.GetText( _DECK_EDIT_FIX_TEXT_KEY );
				_mainButtonDisableText.text = _mainButtonText.text;
				_searchButton.CachedGameObject.SetActive( true );
				_deckCardListButton.CachedGameObject.SetActive( false );
				break;
			}
			// デッキ詳細（編集可能）
			case ViewState.DisplayState.DeckEditableDetail:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( true );
				// Uses the same fix label as DeckEdit, but shows the card list button instead of
				// search.
				_mainButtonText.text = LocalizationManager.Instance.GetText( _DECK_EDIT_FIX_TEXT_KEY );
				_mainButtonDisableText.text = _mainButtonText.text;
				_searchButton.CachedGameObject.SetActive( false );
				_deckCardListButton.CachedGameObject.SetActive( true );
				break;
			}
			// 陣営選択
			case ViewState.DisplayState.AllianceSelection:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( true );
				_mainButtonText.text = LocalizationManager.Instance.GetText( _ALLIANCE_FIX_TEXT_KEY );
				_mainButtonDisableText.text = _mainButtonText.text;
				_searchButton.CachedGameObject.SetActive( false );
				_deckCardListButton.CachedGameObject.SetActive( false );
				break;
			}
			// 守護騎士選択
			case ViewState.DisplayState.GuardianDetail:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( true );
				_mainButtonText.text = LocalizationManager.Instance.GetText( _GUARDIAN_FIX_TEXT_KEY );
				_mainButtonDisableText.text = _mainButtonText.text;
				_searchButton.CachedGameObject.SetActive( false );
				_deckCardListButton.CachedGameObject.SetActive( false );
				break;
			}
			// デッキレシピ一覧
			case ViewState.DisplayState.DeckRecipeList:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( false );
				_searchButton.CachedGameObject.SetActive( true );
				_deckCardListButton.CachedGameObject.SetActive( false );
				break;
			}
			// デッキレシピ詳細
			case ViewState.DisplayState.DeckRecipeDetail:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( true );
				_mainButtonText.text = LocalizationManager.Instance.GetText( _USE_RECIPE_TEXT_KEY );
				_mainButtonDisableText.text = _mainButtonText.text;
				_searchButton.CachedGameObject.SetActive( false );
				_deckCardListButton.CachedGameObject.SetActive( true );
				break;
			}
			// カード使用
			case ViewState.DisplayState.CardList:
			{
				_backButton.CachedGameObject.SetActive( true );
				_mainButton.CachedGameObject.SetActive( true );
				// The card list state uses the break-all-cards label for its main button and also
				// shows search.
				_mainButtonText.text = LocalizationManager.Instance.GetText( _BREAK_ALL_CARD_TEXT_KEY );
				_mainButtonDisableText.text = _mainButtonText.text;
				_searchButton.CachedGameObject.SetActive( true );
				_deckCardListButton.CachedGameObject.SetActive( false );
				break;
			}
			}
		}
	}
}

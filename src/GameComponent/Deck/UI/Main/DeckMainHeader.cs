/*
 * Sets the deck scene header's ticker and its localized title and ruby texts for a display state.
 * Show plays the In animation only when the object is inactive, so later calls during state
 * changes just refresh the text. Hide plays Out and deactivates the object in the animation's
 * completion callback. DeckEdit, DeckEditableDetail, DeckRecipeDetail and CardList write nothing,
 * so whatever the previous state set stays on screen.
 */
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Main
{
	//----------------------------------------------
	/// <summary>
	/// デッキメインのヘッダー部分UI.
	/// </summary>
	//----------------------------------------------
	public class DeckMainHeader : GameBehaviour
	{
		[SerializeField]
		private Ticker _ticker;

		[SerializeField]
		private Text _titleText;
		[SerializeField]
		private Text _titleRubyText;
		[SerializeField]
		private AnimatorHandler _animatorHandler;

		private ViewState.DisplayState _displayState;

		private enum AnimationTrigger
		{
			In,
			Out
		}

		//----------------------------------------------
		/// <summary>
		/// 初期化処理.
		/// </summary>
		//----------------------------------------------
		public void Initialize()
		{
		}

		//----------------------------------------------
		/// <summary>
		/// 表示.
		/// </summary>
		//----------------------------------------------
		public void Show(ViewState.DisplayState displayState)
		{
			// The activeSelf check keeps In from replaying when the header is already visible and
			// only its text changes.
			if( !CachedGameObject.activeSelf ) {
				CachedGameObject.SetActive( true );
				_animatorHandler.Play( AnimationTrigger.In.ToString(), false );
			}

			this._displayState = displayState;
			_SyncView();
		}

		//----------------------------------------------
		/// <summary>
		/// 非表示.
		/// </summary>
		//----------------------------------------------
		public void Hide()
		{
			// Deactivation waits for the Out callback. A Show called before that callback runs
			// finds the object still active and does not play In.
			_animatorHandler.Play( AnimationTrigger.Out.ToString(), () => {
				CachedGameObject.SetActive( false );	
			}, false );
		}

		//----------------------------------------------
		// private methods
		//----------------------------------------------
		private void _SyncView()
		{
			// The ticker receives the key itself, while the title and ruby texts are resolved here
			// through LocalizationManager.
			switch(this._displayState)
			{
			// デッキランディング
			case ViewState.DisplayState.DeckLanding:
			{
				_ticker.Run( "DECK_SCENE_CARD_LANDING_TICKER" );
				_titleText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_CARD_LANDING_TITLE" );
				_titleRubyText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_CARD_LANDING_TITLE_RUBY" );
				break;
			}
			// デッキ一覧
			case ViewState.DisplayState.DeckSelect:
			{
				_ticker.Run( "DECK_SCENE_DECK_LIST_TICKER" );
				_titleText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_DECK_LIST_TITLE" );
				_titleRubyText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_DECK_LIST_TITLE_RUBY" );
				break;
			}
			// デッキ詳細（読み取り専用）
			case ViewState.DisplayState.DeckDetail:
			{
				// Read-only detail reuses the deck list ticker, title and ruby.
				_ticker.Run( "DECK_SCENE_DECK_LIST_TICKER" );
				_titleText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_DECK_LIST_TITLE" );
				_titleRubyText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_DECK_LIST_TITLE_RUBY" );
				break;
			}
			// デッキ編集
			case ViewState.DisplayState.DeckEdit:
			{
				// Empty cases write nothing, leaving the ticker and titles from the previous
				// state.
				break;
			}
			// デッキ詳細（編集可能）
			case ViewState.DisplayState.DeckEditableDetail:
			{
				break;
			}
			// 陣営選択
			case ViewState.DisplayState.AllianceSelection:
			{
				_ticker.Run( "DECK_SCENE_DECK_MAKE_ALLIANCE_SELECT_TICKER" );
				_titleText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_DECK_MAKE_ALLIANCE_SELECT_TITLE" );
				_titleRubyText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_DECK_MAKE_ALLIANCE_SELECT_RUBY" );
				break;
			}
			// 守護騎士選択
			case ViewState.DisplayState.GuardianDetail:
			{
				_ticker.Run( "DECK_SCENE_MODAL_DECK_LIST_GUARDIAN_SELECT_TICKER" );
				_titleText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_MODAL_DECK_MAKE_GUARDIAN_SELECT_HEADER_TITLE" );
				_titleRubyText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_MODAL_DECK_MAKE_GUARDIAN_SELECT_HEADER_RUBY" );
				break;
			}
			// デッキレシピ一覧
			case ViewState.DisplayState.DeckRecipeList:
			{
				_ticker.Run( "DECK_SCENE_DECK_RECIPE_TICKER" );
				_titleText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_DECK_RECIPE_TITLE" );
				_titleRubyText.text = LocalizationManager.Instance.GetText( "DECK_SCENE_DECK_RECIPE_TITLE_RUBY" );
				break;
			}
			// デッキレシピ詳細
			case ViewState.DisplayState.DeckRecipeDetail:
			{
				break;
			}
			// カード使用
			case ViewState.DisplayState.CardList:
			{
				break;
			}
			}
		}
	}
}

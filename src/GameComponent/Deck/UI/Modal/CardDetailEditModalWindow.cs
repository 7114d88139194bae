/*
 * Modal showing one card's detail, with plus and minus buttons for its count in the deck and an
 * optional craft tool for buying or selling. Initialize must run first: it records the card detail
 * parent's original position and spawns the hidden craft tool. Show caches the counts, spawns the
 * card detail view on first use, and refreshes the count label and button states. Plus and minus
 * adjust the local counts and raise events carrying the current CardInfo. UpdateViewByBuy and
 * UpdateViewBySell adjust the owned count after a purchase or sale.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.Card;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Modal
{
	//---------------------------------------
	/// <summary>
	/// カード詳細（編集）モーダルウィンドウ.
	/// </summary>
	//---------------------------------------
	public class CardDetailEditModalWindow : ModalWindow
	{
		[SerializeField]
		private GameObject _cardDetailCommonPrefab;
		[SerializeField]
		private Transform _cardDetailCommonParentTransform;
		[SerializeField]
		private Text _cardNumInDeckText;
		[SerializeField]
		private PatternButton _plusButton;
		[SerializeField]
		private PatternButton _minusButton;
		[SerializeField] 
		private GameObject _skillDetailModalWindowPrefab;

		[SerializeField] 
		private Transform _craftToolContainerTransform;
		[SerializeField]
		private GameObject _craftToolUIPrefab;

		[SerializeField] 
		private GameObject _uncraftableBadge;
		/// <summary>
		/// Offset added to the card detail's original position for craftable cards. The default
		/// (-30, 0) moves it 30 units left.
		/// </summary>
		[SerializeField]
		private Vector2 _craftableDisplayCardDiff = new Vector2( -30f, 0f );

		private CardDetailCommon _cardDetailCommon;
		private CardInfo _cardInfo;
		private int _cardNumInDeck;
		/// <summary>
		/// Compared with MaxNumInDeck in _CanAddCard. _cardNumInDeck is instead compared with the
		/// owned count and shown in the label.
		/// </summary>
		private int _cardStatusNumInDeck;
		/// <summary>
		/// Whole-deck total, compared with Config.MAX_DECK_CARD_NUM before a card may be added.
		/// </summary>
		private int _allDeckCardNum;
		private int _cardNumInPossession;
		private bool _isValidDeckGuardianId;
		private SkillDetailModalWindow _skillDetailModalWindow;

		private CraftToolUI _craftToolUI;

		// カード検索時のデフォルト条件
		private Mana.Model.Deck.UserCardSearchCondition _userCardSearchCondition;

		/// <summary>
		/// Captured once in Initialize. UpdateCraftView offsets from it and Hide restores it, so
		/// the shift never compounds between cards.
		/// </summary>
		private Vector3 _originalCardDetailLocalPosition;

		//---------------------------------------
		// イベント
		//---------------------------------------
		/// <summary>
		/// [Event]OKボタン押下時のイベントハンドラ.
		/// </summary>
		public event System.Action onOkButtonClicked = delegate {};
		/// <summary>
		/// [Event]プラスボタン押下時のイベントハンドラ.
		/// </summary>
		public event System.Action<CardInfo> onPlusButtonClicked = delegate {};
		/// <summary>
		/// [Event]マイナスボタン押下時のイベントハンドラ.
		/// </summary>
		public event System.Action<CardInfo> onMinusButtonClicked = delegate {};
		/// <summary>
		/// [Event]カード[購入]ボタン押下時のイベントハンドラ.
		/// </summary>
		public event System.Action<CardInfo> onCardBuyButtonClicked = delegate {};
		/// <summary>
		/// [Event]カード[売却]ボタン押下時のイベントハンドラ.
		/// </summary>
		public event System.Action<CardInfo> onCardSellButtonClicked = delegate {};

		//---------------------------------------
		// public methods
		//---------------------------------------
		//---------------------------------------
		/// <summary>
		/// 初期化.
		/// </summary>
		//---------------------------------------
		public override void Initialize()
		{
			base.Initialize();

			// Must be captured before any UpdateCraftView moves the parent.
			_originalCardDetailLocalPosition = _cardDetailCommonParentTransform.localPosition;

			_craftToolUI = CommonUITools.SpawnPrefab<CraftToolUI>( _craftToolUIPrefab, _craftToolContainerTransform, true );
			// Craft tool buy and sell clicks are re-raised as onCardBuyButtonClicked and
			// onCardSellButtonClicked with the current card.
			_craftToolUI.onClickBuyButton += OnCardBuyButtonClicked;
			_craftToolUI.onClickSellButton += OnCardSellButtonClicked;
			// Stays hidden until Show is called with showCraftTool or UpdateCraftView is called.
			_craftToolUI.CachedGameObject.SetActive( false );
		}

		//---------------------------------------
		/// <summary>
		/// 表示.
		/// </summary>
		/// <param name="cardInfo">カード情報.</param>
		/// <param name="cardNumInDeck">デッキに投入されている同ステータスのカード枚数.</param>
		/// <param name="cardStatusNumInDeck">[MAXカード使用数計算用]デッキに投入されている同ステータスのカード枚数.</param>
		/// <param name="allDeckCardNum">[MAXカード使用数計算用]デッキに投入されているカード枚数.[カード余剰の判定に使用]</param>
		/// <param name="cardNumInpossession">所持カード枚数.</param>
		/// <param name="dustNum">所持ダスト数.</param>
		/// <param name="isValidDeckGuardianId">守護騎士IDが有効かどうか.</param>
		/// <param name="showCraftTool">作成ツールの表示を行うか.</param>
		//---------------------------------------
		public void Show( CardInfo cardInfo, int cardNumInDeck, int cardStatusNumInDeck, int allDeckCardNum, int cardNumInpossession, int dustNum,
		                  bool isValidDeckGuardianId, bool showCraftTool )
		{
			_cardInfo = cardInfo;
			_cardNumInDeck = cardNumInDeck;
			_cardStatusNumInDeck = cardStatusNumInDeck;
			_allDeckCardNum = allDeckCardNum;
			_cardNumInPossession = cardNumInpossession;
			_isValidDeckGuardianId = isValidDeckGuardianId;
			_uncraftableBadge.SetActive( !cardInfo.IsCraftable );

			// The detail view is spawned on the first Show and reused afterwards, and its handlers
			// are attached only then. The description handler therefore reads the _cardInfo field,
			// so it shows the current card rather than the first one.
			if( _cardDetailCommon == null ) {
				_cardDetailCommon = CommonUITools.SpawnPrefab<CardDetailCommon>( _cardDetailCommonPrefab, _cardDetailCommonParentTransform, false );
				// Clicking anywhere on the card closes the modal.
				_cardDetailCommon.onWholeCardAreaClicked += this.Hide;
				_cardDetailCommon.onDescriptionAreaClicked += () => {
					if( _skillDetailModalWindow == null ) {
						// The skill modal is spawned once under this window's parent. Moving it to
						// the last sibling makes it draw above this modal.
						_skillDetailModalWindow = CommonUITools.SpawnPrefab<SkillDetailModalWindow>( _skillDetailModalWindowPrefab, CachedTransform.parent, true ); 
					}
					_skillDetailModalWindow.CachedTransform.SetAsLastSibling();
					_skillDetailModalWindow.Show( this._cardInfo );
				};
			}
			_cardDetailCommon.SetCard( cardInfo, Mana.Resource.ResourceManager.TextureType.Card, isValidDeckGuardianId );
			_craftToolUI.CachedGameObject.SetActive( showCraftTool );
			// UpdateCraftView activates the tool again by itself, so the SetActive above matters
			// only for hiding it.
			if( showCraftTool ) {
				UpdateCraftView( this._cardInfo, cardNumInpossession, dustNum );
			}
			
			Show();
			_UpdateView();
		}
		//---------------------------------------
		/// <summary>
		/// 作成物のステータスを更新.
		/// </summary>
		/// <param name="cardInfo">カード情報.</param>
		/// <param name="cardPossessionNum">カード所持数.</param>
		/// <param name="dustPossessionNum">ダスト所持数.</param>
		//---------------------------------------
		public void UpdateCraftView( CardInfo cardInfo, int cardPossessionNum, int dustPossessionNum )
		{
			// Checks the cached _cardInfo, while the cardInfo argument goes only to the craft
			// tool.
			if( this._cardInfo.IsCraftable ) {
				// 作成したカードの位置がずれるのを防止
				Vector3 v = _originalCardDetailLocalPosition;
				// The position is recomputed from the original each time. With the default offset,
				// an original of (100, 0) becomes (70, 0), and z becomes 0 because a Vector2 is
				// assigned.
				_cardDetailCommonParentTransform.localPosition = new Vector2( v.x + _craftableDisplayCardDiff.x, v.y + _craftableDisplayCardDiff.y );;
			}
			_craftToolUI.CachedGameObject.SetActive( true );
			_craftToolUI.UpdateCraftView( cardInfo, cardPossessionNum, dustPossessionNum, false );
		}

		//---------------------------------------
		/// <summary>
		/// 非表示.
		/// </summary>
		//---------------------------------------
		public override void Hide()
		{
			// After Hide, any button event raised passes null as the card.
			_cardInfo = null;
			
			_cardDetailCommonParentTransform.localPosition = _originalCardDetailLocalPosition;
			base.Hide();
		}

		//---------------------------------------
		// event callbacks
		//---------------------------------------
		/// <summary>
		/// OKボタン押下時の処理.
		/// </summary>
		public void OnOkButtonClicked()
		{
			onOkButtonClicked();
		}
		/// <summary>
		/// プラスボタン押下時の処理.
		/// </summary>
		public void OnPlusButtonClicked()
		{
			// The local counts change only when the add is allowed.
			if( _CanAddCard() ) {
				_cardStatusNumInDeck++;
				_cardNumInDeck++;
				_allDeckCardNum++;
				_UpdateView();
			}
			
			// Fires even when _CanAddCard refused, so listeners see every press.
			onPlusButtonClicked( _cardInfo );
		}
		/// <summary>
		/// マイナスボタン押下時の処理.
		/// </summary>
		public void OnMinusButtonClicked()
		{
			// Each count is clamped at zero. Example: deck 1, status 2, total 40 becomes 0, 1, 39,
			// and the event fires afterwards either way.
			_cardNumInDeck = System.Math.Max( _cardNumInDeck - 1, 0 );
			_cardStatusNumInDeck = System.Math.Max( _cardStatusNumInDeck - 1, 0 );
			_allDeckCardNum = System.Math.Max( _allDeckCardNum - 1, 0 );
			_UpdateView();
			
			onMinusButtonClicked( _cardInfo );
		}

		//---------------------------------------
		/// <summary>
		/// カード購入ボタンが押下された.
		/// </summary>
		//---------------------------------------
		public void OnCardBuyButtonClicked()
		{ 
			onCardBuyButtonClicked( _cardInfo );
		}

		//---------------------------------------
		/// <summary>
		/// カード売却ボタンが押下された.
		/// </summary>
		//---------------------------------------
		public void OnCardSellButtonClicked()
		{ 
			onCardSellButtonClicked( _cardInfo );
		}

		/// <summary>
		/// 購入時のカード数更新に使用.
		/// </summary>
		public void UpdateViewByBuy()
		{
			// A purchase can re-enable plus. With 2 owned and 2 in the deck, adding is blocked;
			// after buying, 3 owned is greater than 2, so the owned-count limit no longer blocks
			// it.
			++_cardNumInPossession;
			this._UpdateView();
		}

		/// <summary>
		/// 売却時のカード数更新に使用.
		/// </summary>
		public void UpdateViewBySell()
		{
			_cardNumInPossession = System.Math.Max( _cardNumInPossession - 1, 0 );

			// デッキ内のカードよりも所持内数が少なくなったら追加でアプデをかける
			if( _cardNumInPossession < _cardNumInDeck ) {
				// Example: 2 owned and 2 in the deck. Selling drops owned to 1, which is below 2,
				// so the deck, status and total counts each drop by one to keep the deck within
				// the copies owned.
				_cardNumInDeck = System.Math.Max( _cardNumInDeck - 1, 0 );
				_cardStatusNumInDeck = System.Math.Max( _cardStatusNumInDeck - 1, 0 );
				_allDeckCardNum = System.Math.Max( _allDeckCardNum - 1, 0 );
			}
			this._UpdateView();
		}

		//---------------------------------------
		// Private Methods
		//---------------------------------------
		//---------------------------------------
		/// <summary>
		/// プラスボタンを押したときに追加できるかどうか.
		/// </summary>
		/// <returns>追加できる場合true. 追加できない場合false.</returns>
		//---------------------------------------
		private bool _CanAddCard()
		{
			// カード所持数以上にして投入はできない
			// 同種のカードMAX投入数以上で投入はできない
			// デッキ内のカード枚数がMAX枚数以上になるまで専用カードは追加できない
			return _cardNumInDeck          < _cardNumInPossession        &&
					_cardStatusNumInDeck   < _cardInfo.MaxNumInDeck  &&
					_allDeckCardNum        < Mana.Model.Config.MAX_DECK_CARD_NUM     &&
					!_cardInfo.IsBanned()                            &&
					_isValidDeckGuardianId;
		}
		/// <summary>
		/// ビューを更新.
		/// </summary>
		private void _UpdateView()
		{
			_cardNumInDeckText.text = "x" + _cardNumInDeck.ToString();

			// Plus uses the same _CanAddCard test as OnPlusButtonClicked. Example: 2 in deck, 3
			// owned, status 2 with MaxNumInDeck 3, and a total one below MAX_DECK_CARD_NUM, for a
			// card that is not banned and with a valid guardian ID: enabled. Raising the total to
			// the maximum disables it.
			_plusButton.SetButtonEnabled( _CanAddCard() );
			// Minus depends only on this card's own count, not on the status or whole-deck totals.
			_minusButton.SetButtonEnabled( _cardNumInDeck > 0 );
		}
	}
}

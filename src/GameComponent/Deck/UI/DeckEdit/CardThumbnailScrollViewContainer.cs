/*
 * Displays a deck's cards as a scrolling list of CardThumbnail objects, one per distinct card ID
 * with a count, kept in cost order. Thumbnails come from a pool that only grows: spare ones are
 * deactivated rather than destroyed and are reused by _GetCardThumbnail. _cardThumbnailMap holds
 * the active thumbnail for each card ID. Show with a list rebuilds everything through a coroutine
 * that adds one thumbnail per interval. AddCard and RemoveCard then adjust counts in place. Flicks
 * and clicks on thumbnails are turned into events that carry the CardInfo. Initialize must run
 * before any other call, because it creates the shared packer and finds the CanvasGroup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using DG.Tweening;
using Mana.GameComponent.Common.UI;
using Mana.Resource;
using Mana.Model.Card;
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model;
using UniRx;
using UnityEngine.EventSystems;
using Mana.GameComponent.Common.UI.UGUICustom;


namespace Mana.GameComponent.Deck.UI.DeckEdit {

	/// <summary>
	/// Each thumbnail's own flick is disabled, and drags are split between the ScrollRect and the
	/// flick (see _RestrictScrollDirection).
	/// </summary>
	public class CardThumbnailScrollViewContainer : GameBehaviour {

		[SerializeField] private GameObject _cardThumbnailPrefab;
		[SerializeField] private Transform _cardThumbnailParentTransform;
		[SerializeField] private ScrollRect _scrollRect;

		// カードが見つからない時のテキスト
		[SerializeField] private GameObject _noDeckCardTextContainer;

		/// <summary>
		/// This is the delay in seconds between thumbnails in _ShowThumbnailList. With 0.05 and 20
		/// distinct cards, the list takes about one second to fill.
		/// </summary>
		[Tooltip( "カード1枚毎の描画間隔" )]
		[SerializeField] private float _duration = 0.05f;
		[SerializeField] private float _fadeInDuration = 0.3f;
		// CanvasGroup
		private CanvasGroup _canvasGroup;

		/// <summary>
		/// Seconds to wait before the fade-in in _Show starts.
		/// </summary>
		[SerializeField] private float _fadeInDelay;

		// 表示有効かどうか
		private bool _visible;

		// カード描画用コルーチン
		private IEnumerator _showThumbnailListCoroutine;
		/// <summary>
		/// Kept so that a rebuild from Show can stop a hide that is still deactivating thumbnails
		/// frame by frame.
		/// </summary>
		private IEnumerator _hideThumbnailListCoroutine;
		private Tweener _showTweener;

		// カードのサムネイルのMap
		private Dictionary<uint, CardThumbnail> _cardThumbnailMap = new Dictionary<uint, CardThumbnail>();

		// カードのサムネイル用キャッシュリスト
		private List<CardThumbnail> _cardThumbnailCacheList = new List<CardThumbnail>();

		// アトラステクスチャを作成するクラスのインスタンス
		private ManaTexturePacker _packer;
		/// <summary>
		/// These sizes are passed only to the packer in Initialize.
		/// </summary>
		private const int _ATLAS_SIZE = 1024;
		private const int _TEXTURE_SIZE = 128;
		private const int _ALPHA_TEXTURE_SIZE = 4;

		private uint _deckGuardianId;

		/// <summary>
		/// Each event starts with an empty handler, so invoking it needs no null check.
		/// </summary>
		public event Action<CardInfo> onPositiveFlicked = ( a ) => { };
		public event Action<CardInfo> onNegativeFlicked = ( a ) => { };
		public event Action<CardInfo> onClicked = ( a ) => { };

		// 表示有効かどうか
		public bool Visible { 
			get {
				return _visible;
			}
			// Alpha and raycast blocking change together, so a hidden list also stops catching
			// input.
			set {
				_visible = value;
				if( _canvasGroup != null ) {
					_canvasGroup.alpha = _visible ? 1.0f : 0.0f;
					_canvasGroup.blocksRaycasts = _visible;
				}
			}
		}

		// 初期化
		public void Initialize() {
			// The CanvasGroup is found here. _Show would fail with a null reference if Initialize
			// had not run.
			_canvasGroup = GetComponent<CanvasGroup>();
			_packer = new ManaTexturePacker();
			_packer.Initialize( _ATLAS_SIZE, _TEXTURE_SIZE, _ALPHA_TEXTURE_SIZE, ResourceManager.TextureType.CardSmall );
		}

		// 表示する
		public void Show( uint deckGuardianId ) {
			// When the guardian changes, the existing thumbnails' grey-out is re-evaluated without
			// rebuilding them.
			var hasDeckGuardianIdChanged = _deckGuardianId != deckGuardianId;
			_deckGuardianId = deckGuardianId;
			if( hasDeckGuardianIdChanged ) {
				_cardThumbnailMap.Values.ToList().ForEach( ( cardThumbnail ) => {
					var isValid = cardThumbnail.CardInfo.IsValidDeckGuardianId( _deckGuardianId );
					cardThumbnail.UpdateDeckGuardianIdIsValid( isValid );
				} );
			}
			// Only _Show runs here; the thumbnail list is not rebuilt.
			_Show();

			// カード列挙のコルーチン（すでに動いていた場合再描画するかもしれないので返さない）
			if( _showThumbnailListCoroutine != null ) {
				// Hide(false) stops the enumerator but keeps it. Starting the same enumerator
				// again resumes it where it paused, and an enumerator that has already finished
				// simply ends.
				StartCoroutine( _showThumbnailListCoroutine );
			}
		}

		// 表示する
		public void Show( List<CardInfo> cardInfoList, uint deckGuardianId ) {
			// This overload always does a full rebuild, so there is no need to compare the
			// guardian ID.
			_deckGuardianId = deckGuardianId;
			_Show();

			// カード列挙のコルーチンを再生、前のが生きていたら停止して初期化。
			if( _showThumbnailListCoroutine != null ) {
				StopCoroutine( _showThumbnailListCoroutine );
			}
			if( _hideThumbnailListCoroutine != null ) {
				StopCoroutine( _hideThumbnailListCoroutine );
				_hideThumbnailListCoroutine = null;
			}
			// Every pooled thumbnail is returned at once here, unlike the frame-by-frame
			// _HideCoroutine.
			for( int i = 0; i < _cardThumbnailCacheList.Count; i++ ) {
				_cardThumbnailCacheList[i].CachedGameObject.SetActive( false );
			}
			// The map is cleared before the coroutine refills it. Until then, GetCardNumByCardId
			// returns 0 for every card.
			_cardThumbnailMap.Clear();
			_showThumbnailListCoroutine = _ShowThumbnailList( cardInfoList );
			// カードが見つからない時の表示
			_noDeckCardTextContainer.SetActive( cardInfoList.Count == 0 );

			// The empty-text decision above uses the raw list. Thumbnails appear gradually,
			// starting one frame later.
			StartCoroutine( _showThumbnailListCoroutine );
		}

		private void _Show() {
			CachedGameObject.SetActive( true );
			// Visible, and with it raycast blocking, turns on only when the fade completes. Before
			// that, a list hidden by Hide(false) cannot be clicked.
			_showTweener = _canvasGroup.DOFade( 1.0f, _fadeInDuration ).SetDelay( _fadeInDelay ).OnComplete( () => {
				Visible = true;
			} );;
		}

		// 非表示にする
		public void Hide( bool isDestroy ) {
			// The enumerator is stopped in both cases. Only the destroy path below discards it.
			if( _showThumbnailListCoroutine != null ) {
				StopCoroutine( _showThumbnailListCoroutine );
			}

			// A soft hide keeps the thumbnails and the paused build, so Show(deckGuardianId) can
			// bring them back.
			if( !isDestroy ) {
				Visible = false;
				return;
			}

			// カード列挙のコルーチンを停止して、非表示処理を再生
			_showThumbnailListCoroutine = null;
			// The map is emptied immediately, while the thumbnails themselves are deactivated over
			// the following frames.
			_cardThumbnailMap.Clear();
			_hideThumbnailListCoroutine = _HideCoroutine();
			// The field is cleared when the coroutine completes, so a later rebuild does not try
			// to stop a finished hide.
			Observable.FromCoroutine( () => _hideThumbnailListCoroutine ).Subscribe( _ => _hideThumbnailListCoroutine = null );
		}

		private IEnumerator _HideCoroutine() {
			// Deactivates one pooled thumbnail per frame. For example, 30 pooled thumbnails take
			// 30 frames.
			for( int i = 0; i < _cardThumbnailCacheList.Count; i++ ) {
				_cardThumbnailCacheList[i].CachedGameObject.SetActive( false );
				yield return null;
			}
		}

		// カード枚数を取得する
		public int GetCardNumByCardId( uint cardId ) {
			// Returns 0 for a card that has no thumbnail, including one whose count has dropped to
			// zero and was removed.
			if( _cardThumbnailMap.ContainsKey( cardId ) ) {
				var thumbnail = _cardThumbnailMap[cardId];
				return thumbnail.Num;
			}

			return 0;
		}

		// カードを追加する
		public void AddCard( CardInfo cardInfo ) {
			CardThumbnail thumbnail;
			// A new thumbnail starts at 0 and is brought to 1 by the Increment below. The list is
			// re-sorted only when a new card ID appears.
			if( !_cardThumbnailMap.ContainsKey( cardInfo.ID ) ) {
				thumbnail = _GetCardThumbnail();
				thumbnail.Initialize( cardInfo, 0, cardInfo.IsValidDeckGuardianId( _deckGuardianId ), _packer, _OnPositiveFlicked, _OnNegativeFlicked, _OnClicked );
				_RestrictScrollDirection( thumbnail );
				_cardThumbnailMap[cardInfo.ID] = thumbnail;
				_SortThumbnailList();
			} else {
				thumbnail = _cardThumbnailMap[cardInfo.ID];
			}
			// For an existing card, only the count changes, so the sort order stays the same.
			thumbnail.Increment();
			_UpdateNoDeckCardContainer();
		}

		// サムネイル取得
		private CardThumbnail _GetCardThumbnail() {
			// The first inactive pooled thumbnail is reused. A new prefab instance is spawned only
			// when every pooled one is in use.
			var thumbnail = _cardThumbnailCacheList.FirstOrDefault( ( cardThunmnail ) => {
				return !cardThunmnail.CachedGameObject.activeSelf;
			} );

			// 空きがなければつくる
			if( thumbnail == null ) {
				thumbnail = CommonUITools.SpawnPrefab<CardThumbnail>( _cardThumbnailPrefab, _cardThumbnailParentTransform, true );
				_cardThumbnailCacheList.Add( thumbnail );
			}
			
			thumbnail.CachedGameObject.SetActive( true );
			// New or reused thumbnails go to the end of the list. _SortThumbnailList or the
			// coroutine's sorted order then places them.
			thumbnail.CachedTransform.SetAsLastSibling();

			return thumbnail;
		}

		// カードを削除する
		public void RemoveCard( CardInfo cardInfo ) {
			if( !_cardThumbnailMap.ContainsKey( cardInfo.ID ) ) {
				return;
			}
			var thumbnail = _cardThumbnailMap[cardInfo.ID];

			// カードを減らして無くなったらなかったことにする
			thumbnail.Decrement();
			// At zero, the thumbnail goes back to the pool and its card ID leaves the map, so a
			// later AddCard starts it again at 1.
			if( thumbnail.Num <= 0 ) {
				thumbnail.CachedGameObject.SetActive( false );

				// マップから消す
				_cardThumbnailMap.Remove( cardInfo.ID );

				_SortThumbnailList();
			}
			_UpdateNoDeckCardContainer();
		}

		/// <summary>
		/// The active thumbnails' sibling indices are set to their sorted positions, which reorders
		/// them on screen.
		/// </summary>
		private void _SortThumbnailList() {
			List<CardInfo> cardInfoList = _cardThumbnailMap.Values.Select( ( cardThumbnail ) => cardThumbnail.CardInfo ).ToList();
			List<CardInfo> sortedList = _GetSortedCardInfoList( cardInfoList );

			// The index is the position in the sorted list. For example, with costs [3, 1, 2], the
			// cost-1 card gets index 0.
			sortedList.Select( ( cardInfo, index ) => new { cardInfo, index } ).ToList().ForEach( ( loop ) => {
				_cardThumbnailMap[loop.cardInfo.ID].CachedTransform.SetSiblingIndex( loop.index );
			} );
		}

		// カード描画用コルーチン
		private IEnumerator _ShowThumbnailList( List<CardInfo> cardInfoList ) {

			// Waits one frame before building the list.
			yield return null;

			// 重複をなくしてタプル化する
			var thumbnailArgList = _GetSortedThumbnailArgList( cardInfoList );

			// 順番に作って描画していく
			foreach( var thumbnailArg in thumbnailArgList ) {
				// The list is already sorted and grouped, so thumbnails are added at the end in
				// display order and need no re-sort.
				var cardThumbnail = _GetCardThumbnail();
				cardThumbnail.Initialize( thumbnailArg.Item1, thumbnailArg.Item2, thumbnailArg.Item3, _packer, _OnPositiveFlicked, _OnNegativeFlicked, _OnClicked );
				_RestrictScrollDirection( cardThumbnail );
				_cardThumbnailMap[thumbnailArg.Item1.ID] = cardThumbnail;
				// One thumbnail appears per _duration seconds. Stopping the coroutine leaves the
				// list partly built.
				yield return new WaitForSeconds( _duration );
			}
		}

		// カードが見つからないコンテナの表示更新
		private void _UpdateNoDeckCardContainer() {
			// Based on the map, so only cards with a count above zero count as shown.
			_noDeckCardTextContainer.SetActive( _cardThumbnailMap.Count == 0 );
		}

		// スクロール方向を制約する
		private void _RestrictScrollDirection( CardThumbnail cardThumbnail ) {
			// 特殊スクロールビューなのでフリックはスクリプトで制御する
			var uiFliock = cardThumbnail.GetComponent<UIFlick>();
			var uiEventTrigger = cardThumbnail.UIEventTrigger;
			var uiGameButton = cardThumbnail.UIGameButton;
			// The flick starts disabled, so a drag scrolls the list by default.
			uiFliock.enabled = false;
			uiEventTrigger.onInitializePotentialDrag += ( eventData ) => {
				_scrollRect.OnInitializePotentialDrag( eventData );
			};
			// スクロール処理
			uiEventTrigger.onScroll += ( eventData ) => {
				_scrollRect.OnScroll( eventData );
			};
			// ドラッグ処理
			uiEventTrigger.onBeginDrag += ( eventData ) => {
				// Clicks are turned off during a drag, so releasing a drag does not also click the
				// card.
				uiGameButton.interactable = false;
				_scrollRect.OnBeginDrag( eventData );
			};
			// The vertical-drag hooks hand the drag to the flick. The horizontal hook below keeps
			// scrolling.
			uiEventTrigger.onBeginVerticalDrag += ( eventData ) => {
				uiFliock.OnBeginDrag( eventData );
			};
			// A horizontal drag turns the flick back off and moves the list. This drag is on a
			// card, not on the ScrollRect itself.
			uiEventTrigger.onHorizontalDrag += ( eventData ) => {
				uiFliock.enabled = false;
				_scrollRect.OnDrag( eventData );
			};
			// A vertical drag only enables the flick. The ScrollRect is not moved.
			uiEventTrigger.onVerticalDrag += ( eventData ) => {
				uiFliock.enabled = true;
			};
			// Restores the default state for the next drag: flick off and clicks allowed.
			uiEventTrigger.onEndDrag += ( eventData ) => {
				_scrollRect.OnEndDrag( eventData );
				uiFliock.enabled = false;
				uiGameButton.interactable = true;
			};
		}

		private List<CardInfo> _GetSortedCardInfoList( List<CardInfo> cardInfoList ) {
			// Order: cost ascending, then alliance, then card type, then rarity descending, then
			// ID. For example, two cost-2 cards of the same alliance and type are ordered with the
			// higher rarity first.
			return ( cardInfoList
				.OrderBy( ( cardInfo ) => cardInfo.Cost )
				.ThenBy( ( cardInfo ) => cardInfo.AllianceId )
				.ThenBy( ( cardInfo ) => ( int )cardInfo.CardType )
				.ThenByDescending( ( cardInfo ) => ( int )cardInfo.Rarity )
				.ThenBy( ( cardInfo ) => cardInfo.ID ).ToList() );
		}

		private List<Tuple<CardInfo, int, bool>> _GetSortedThumbnailArgList( List<CardInfo> cardInfoList ) {
			var sortedList = _GetSortedCardInfoList( cardInfoList );
			// Sorting first means the groups keep display order, because GroupBy yields groups by
			// first appearance. For example, [A, A, B], where B costs less, gives (B, 1) and then
			// (A, 2).
			return sortedList
				.GroupBy( ( cardInfo ) => cardInfo.ID )
				.Select( ( group ) => new Tuple<CardInfo, int, bool>( group.First(), group.Count(), group.First().IsValidDeckGuardianId( _deckGuardianId ) ) )
				.ToList();
		}

		// ポジティブフリック処理
		private void _OnPositiveFlicked( CardThumbnail cardThumbnail ) {
			// These forward only the CardInfo; the thumbnail itself does not leave this class.
			onPositiveFlicked( cardThumbnail.CardInfo );
		}

		// ネガティブフリック処理
		private void _OnNegativeFlicked( CardThumbnail cardThumbnail ) {
			onNegativeFlicked( cardThumbnail.CardInfo );
		}

		// クリック処理
		private void _OnClicked( CardThumbnail cardThumbnail ) {
			onClicked( cardThumbnail.CardInfo );
		}

	}
}

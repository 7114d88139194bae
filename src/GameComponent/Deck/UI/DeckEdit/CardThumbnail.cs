/*
 * Shows one card in the deck-edit list: its image, name, cost, golden icon, a "x" count and a
 * grey-out state, and reports flicks and clicks to the owner through callbacks. Initialize can be
 * called again when a pooled thumbnail is reused; it replaces the card, count and callbacks but
 * attaches the flick handlers only on the first call. Every change to the count or the guardian
 * validity ends in _UpdateView. _UpdateView redraws the whole view from CardInfo and Num.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Mana.Model.Card;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Resource;
using Mana.GameComponent.Common.Sound;
using UniRx;

namespace Mana.GameComponent.Deck.UI.DeckEdit {
	/// <summary>
	/// UIEventTrigger is required because the scroll view container reads it through the
	/// UIEventTrigger property and routes drag events through it.
	/// </summary>
	[RequireComponent(typeof(UIEventTrigger))]
	public class CardThumbnail : GameBehaviour {

		// カード枚数
		[SerializeField] private Text _cardNumText;

		// フリック
		[SerializeField] private UIFlick _uiFlick;

		[SerializeField] protected RawImage _cardImage;

		[SerializeField] protected Image _cardFrameImage;

		[SerializeField] protected Text _costNumText;

		[SerializeField] protected Text _cardNameText;

		[SerializeField] protected Image _goldenCardIconImage;

		/// <summary>
		/// Shown only for a banned card. The other grey-out cases hide it.
		/// </summary>
		[SerializeField] protected GameObject _banCardNoticeContainer;

		// グレーアウト用マテリアル
		[SerializeField] protected Material _grayoutMaterial;

		// グレーアウト対象Graphic
		[SerializeField] private List<Graphic> _grayoutTargetGraphicList;

		// UIGameButton
		private UIGameButton _uiGameButton;

		// UIEventTrigger
		private UIEventTrigger _uiEventTrigger;

		// 初期化済みかどうか
		private bool _isInitialized;

		/// <summary>
		/// Each callback receives this thumbnail. They are replaced on every Initialize, so a
		/// reused thumbnail reports to its latest owner.
		/// </summary>
		private Action<CardThumbnail> _onNegativeFlicked;

		private Action<CardThumbnail> _onPositiveFlicked;

		private Action<CardThumbnail> _onClicked;

		// アトラステクスチャを作成するクラスのインスタンス
		private ManaTexturePacker _packer;

		// デッキの隊長が有効なIDかどうか
		private bool _isValidDeckGuardianId;

		// カード画像の非同期取得用
		private SerialDisposable _cardImageLoadSubscription = new SerialDisposable();

		// カード名省略処理クラスのインスタンス
		private TextAbbreviator _cardNameAbbreviator = new TextAbbreviator();

		// カード情報
		public CardInfo CardInfo { get; private set; }

		// カード枚数
		public int Num { get; private set; }

		// UIGameButton
		public UIGameButton UIGameButton {
			// Looked up lazily on first access and cached.
			get {
				if( _uiGameButton == null ) {
					_uiGameButton = GetComponent<UIGameButton>();
				}
				return _uiGameButton;
			}
		}

		// UIEventTrigger
		public UIEventTrigger UIEventTrigger {
			get {
				if( _uiEventTrigger == null ) {
					_uiEventTrigger = GetComponent<UIEventTrigger>();
				}
				return _uiEventTrigger;
			}
		}

		// 初期化
		public void Initialize( CardInfo cardInfo, int num, bool isValidDeckGuardianId, ManaTexturePacker packer, Action<CardThumbnail> onPositiveFlicked, Action<CardThumbnail> onNegativeFlicked, Action<CardThumbnail> onClicked ) {
			// Ties the pending image load to this component's lifetime, so a load still running
			// when the object is destroyed is disposed.
			_cardImageLoadSubscription.AddTo( this );

			// パラメータ取得
			CardInfo = cardInfo;
			Num = num;
			_isValidDeckGuardianId = isValidDeckGuardianId;
			_packer = packer;
			_onPositiveFlicked = onPositiveFlicked;
			_onNegativeFlicked = onNegativeFlicked;
			_onClicked = onClicked;
			// The flag keeps a reused thumbnail from attaching the same handler again, which would
			// make one flick fire the callback twice.
			if( !_isInitialized ) {
				_uiFlick.onPositiveFlicked += _OnPositiveFlicked;
				_uiFlick.onNegativeFlicked += _OnNegativeFlicked;
				_uiFlick.onBeginDrag += _OnBeginDrag;
				_isInitialized = true;
			}

			// カード名省略処理の初期化
			_cardNameAbbreviator.Initialize( _cardNameText, ".." );

			// The view is fully rebuilt here, so a pooled thumbnail shows nothing from its
			// previous card.
			_UpdateView();
		}

		// デッキの隊長IDの有効判定を更新する
		public void UpdateDeckGuardianIdIsValid( bool isValidDeckGuardianId ) {
			// Redraws only when the flag actually flips, because a redraw restarts the image load.
			var hasUpdated = _isValidDeckGuardianId != isValidDeckGuardianId;
			_isValidDeckGuardianId = isValidDeckGuardianId;
			if( hasUpdated ) {
				_UpdateView();
			}
		}

		// 枚数を加算する
		public void Increment() {
			Num++;
			_UpdateView();
		}

		// 枚数を減らす
		public void Decrement() {
			// Clamped at zero. Calling it at 0 leaves Num at 0 and still redraws.
			Num = Mathf.Max( Num - 1, 0 );
			_UpdateView();
		}

		// クリック処理
		public void OnClicked() {
			// Called from outside, not from a handler attached here. It needs a callback from
			// Initialize first.
			_onClicked( this );
		}

		// 表示更新
		protected void _UpdateView( CardInfo cardInfo ) {

			// カードの画像
			if( _cardImage != null ) {
				// The image is blanked to black while loading. Assigning the SerialDisposable
				// disposes the previous load, so a late texture for an earlier card cannot
				// overwrite this one.
				_cardImage.texture = null;
				_cardImage.color = Color.black;
				_cardImageLoadSubscription.Disposable = ResourceManager.Instance.LoadAsyncTexture<Texture>( ResourceManager.TextureType.CardSmall, cardInfo.ImageId ).Subscribe( ( texture ) => {
					// The texture is applied only when the packer holds no packed texture for this
					// image ID. Otherwise the image stays blank and black.
					if( !_packer.HasPackedTexture( cardInfo.ImageId ) ) {
						_cardImage.texture = texture;
						_cardImage.color = Color.white;
					}
				} );
			}

			// カード名
			if( _cardNameText != null ) {
				_cardNameAbbreviator.SetText( cardInfo.Name );
			}

			// コスト
			if( _costNumText != null ) {
				_costNumText.text = cardInfo.Cost.ToString();
			}

			// ゴールデンカードアイコン
			if( _goldenCardIconImage != null ) {
				_goldenCardIconImage.gameObject.SetActive( cardInfo.IsGolden );
			}

			// 受け入れ進行中の時限定カード処理
			if( cardInfo.IsBanned() ) {
				// Banned takes priority over the guardian check. A banned card is greyed out and
				// shows the notice whatever the guardian validity is.
				foreach( var grayoutTargetGraphic in _grayoutTargetGraphicList ) {
					grayoutTargetGraphic.material = _grayoutMaterial;
				}
				_banCardNoticeContainer.SetActive( true );

			} else if( !_isValidDeckGuardianId ) {
				// 隊長特殊効果発動半径有りで有効範囲外ならグレーアウトする
				foreach( var grayoutTargetGraphic in _grayoutTargetGraphicList ) {
					// An invalid guardian greys the card out without the banned notice.
					grayoutTargetGraphic.material = _grayoutMaterial;
				}
				_banCardNoticeContainer.SetActive( false );
			} else {
				foreach( var grayoutTargetGraphic in _grayoutTargetGraphicList ) {
					// A null material returns each graphic to its default rendering, which undoes
					// an earlier grey-out.
					grayoutTargetGraphic.material = null;
				}
				_banCardNoticeContainer.SetActive( false );
			}
		}

		// 表示更新
		private void _UpdateView() {
			_UpdateView( CardInfo );
			// For example, Num 3 shows "x3".
			_cardNumText.text = "x" + Num.ToString();
		}

		// ポジティブフリック処理
		private void _OnPositiveFlicked( GameObject go ) {
			// Plays a sound and then forwards to the owner. The drag-start handler below only
			// plays a sound.
			GameAudioManager.Instance.PlaySE( GameAudioManager.BankType.SE_Common, "cmn_set-card_1" );
			_onPositiveFlicked( this );
		}

		// ネガティブフリック処理
		private void _OnNegativeFlicked( GameObject go ) {
			GameAudioManager.Instance.PlaySE( GameAudioManager.BankType.SE_Common, "cmn_release_2" );
			_onNegativeFlicked( this );
		}

		// ドラッグ開始処理
		private void _OnBeginDrag( GameObject go ) {
			GameAudioManager.Instance.PlaySE( GameAudioManager.BankType.SE_Common, "cmn_release_1" );
		}
	}
}

/*
 * Shows one card in detail inside a modal window. The card view (CardDetailCommon), the flavor
 * text and the possession icon are filled in, and the icon is greyed out for banned cards. The
 * four-argument Show adds a craft panel: it shows the card, stores the buy-only flag, then calls
 * UpdateCraftView. UpdateCraftView shifts the card sideways when it is craftable and hands the
 * counts to the CraftToolUI. Buy and sell clicks from that tool are raised again as events
 * carrying the card currently shown. Initialize creates _craftToolUI, which UpdateCraftView and
 * Hide both use, so it must run first.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.UGUICustom.Hyphenation;
using Mana.Model.Card;
using Mana.Resource;

namespace Mana.GameComponent.Deck.UI.Modal {
    public class CardDetailModalWindow : ModalWindow {
        // デザイナーで扱う
        [SerializeField] private GameObject _cardDetailCommonPrefab;
        [SerializeField] private Transform _cardDetailCommonContainerTransform;
        [SerializeField] private Text _flavorText;
        [SerializeField] private GameObject _skillDetailModalWindowPrefab;
        [SerializeField] private GameObject _craftToolContainerGameObject;
        [SerializeField] private GameObject _uncraftableBadgeGameObject;
        [SerializeField] private GameObject _craftToolUIPrefab;
        [SerializeField] private GameObject _cardNumIconGameObject;
        [SerializeField] private Graphic _cardNumIconGraphic;
        [SerializeField] private Text _cardNumIconText;
        [SerializeField] private Material _grayoutMaterial;
        /// <summary>
        /// Offset added to the container's original position when the card is craftable; with the
        /// default (-30, 0), an original position of (100, 20) becomes (70, 20).
        /// </summary>
        [SerializeField] private Vector2 _craftableDisplayCardDiff = new Vector2(-30, 0);
        private CraftToolUI _craftToolUI;

        private Hyphenation _flavorTextHyphenation;
        /// <summary>
        /// Looks up the Hyphenation component on _flavorText the first time it is needed and caches
        /// it for later calls.
        /// </summary>
        private Hyphenation _FlavorTextHyphenation {
            get {
                if (_flavorTextHyphenation == null) {
                    _flavorTextHyphenation = _flavorText.GetComponent<Hyphenation>();
                }
                return _flavorTextHyphenation;
            }
        }

        /// <summary>
        /// The card on screen, which the buy/sell handlers and the skill-detail click read at the
        /// moment they fire; Hide sets it back to null.
        /// </summary>
        private CardInfo _cardInfo;
        private CardDetailCommon _cardDetailCommon;
        /// <summary>
        /// Base position saved once in Initialize; every offset is computed from it and Hide
        /// restores it, so repeated shows never add up.
        /// </summary>
        private Vector3 _originalCardDetailLocalPosition;
        private SkillDetailModalWindow _skillDetailModalWindow;

        // フラグ
        private bool _isOnlyBuy;

        /// <summary>
        /// Start with no-op handlers so the window can raise the events without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event Action<CardInfo> onCardBuyButtonClicked = (a) => { };
        public event Action<CardInfo> onCardSellButtonClicked = (a) => { };


        public override void Initialize() {
            base.Initialize();

            // Must be read before anything moves the container, or the saved base would already
            // include an offset.
            _originalCardDetailLocalPosition = _cardDetailCommonContainerTransform.localPosition;

            // クラフトツール初期化
            _craftToolUI = CommonUITools.SpawnPrefab<CraftToolUI>(_craftToolUIPrefab, _craftToolContainerGameObject.transform, true);
			_craftToolUI.onClickBuyButton += OnCardBuyButtonClicked;
			_craftToolUI.onClickSellButton += OnCardSellButtonClicked;
            _craftToolUI.CachedGameObject.SetActive(false);
		}

        public void Show(CardInfo cardInfo, int cardPossessionNum, int dustPossessionNum, bool isOnlyBuy = false) {
            Show(cardInfo, true);

            // Set before UpdateCraftView because that method passes _isOnlyBuy on to the craft
            // tool.
            _isOnlyBuy = isOnlyBuy;

            UpdateCraftView(cardInfo, cardPossessionNum, dustPossessionNum);
        }

        public void Show(CardInfo cardInfo, bool isValidDeckGuardianId = true) {
            // The view is spawned and its handlers are hooked up only on the first Show, so later
            // Shows reuse it without stacking subscriptions.
            if (_cardDetailCommon == null) {
                _cardDetailCommon = CommonUITools.SpawnPrefab<CardDetailCommon>(_cardDetailCommonPrefab, _cardDetailCommonContainerTransform, false);
                _cardDetailCommon.onWholeCardAreaClicked += Hide;
                // The skill detail window is spawned lazily under this window's parent and moved
                // to last sibling so it draws on top; it reads _cardInfo when clicked, so it
                // follows the current card.
                _cardDetailCommon.onDescriptionAreaClicked += () => {
                    if (_skillDetailModalWindow == null) {
                        _skillDetailModalWindow = CommonUITools.SpawnPrefab<SkillDetailModalWindow>(_skillDetailModalWindowPrefab, CachedTransform.parent, true);
                    }
                    _skillDetailModalWindow.CachedTransform.SetAsLastSibling();
                    _skillDetailModalWindow.Show(_cardInfo);
                };
            }

            _cardInfo = cardInfo;

            // 追放済みカードにはもやをかける
            _cardNumIconGraphic.material = _cardInfo.IsBanned() ? _grayoutMaterial : null;

            _FlavorTextHyphenation.SetText(cardInfo.FlavorText);
            _cardDetailCommon.SetCard(cardInfo, ResourceManager.TextureType.Card, isValidDeckGuardianId);

            Show();
        }

        /// <summary>
        /// ビュー表示更新
        /// </summary>
        public void UpdateCraftView(CardInfo cardInfo, int cardPossessionNum, int dustPossessionNum) {

            _craftToolContainerGameObject.SetActive(true);
            _craftToolUI.CachedGameObject.SetActive(true);

            _cardInfo = cardInfo;

            // Only craftable cards move; for others the container position is left as it is.
            if (_cardInfo.IsCraftable) {
                // 表示カードを左方向へずらす表示にする
                var cardDetailCommonLocalPosition = _originalCardDetailLocalPosition;
                _cardDetailCommonContainerTransform.localPosition = new Vector2(cardDetailCommonLocalPosition.x + _craftableDisplayCardDiff.x, cardDetailCommonLocalPosition.y + _craftableDisplayCardDiff.y);
		    }

            // 作成売却表示
            _craftToolUI.UpdateCraftView(_cardInfo, cardPossessionNum, dustPossessionNum, _isOnlyBuy);

            // クラフト不可バッジ有効化
            _uncraftableBadgeGameObject.SetActive(!_cardInfo.IsCraftable);

            // 保有カード枚数
            _cardNumIconGameObject.SetActive(true);
            _cardNumIconText.text = LocalizationManager.Instance.GetText("COMMON_HAVE_CARD_NUM",  cardPossessionNum);
        }

        /// <summary>
        /// Clears the card and restores the layout so the next Show starts from the original
        /// position with the craft parts hidden.
        /// </summary>
        public override void Hide() {
            _cardInfo = null;
            _cardDetailCommonContainerTransform.localPosition = _originalCardDetailLocalPosition;
            _craftToolContainerGameObject.SetActive(false);
            _cardNumIconGameObject.SetActive(false);
            _uncraftableBadgeGameObject.SetActive(false);
            _craftToolUI.SellButtonContainer.SetActive(false);
            base.Hide();
        }

        /// <summary>
        /// Forwards the click with the card on screen, which is null once Hide has run.
        /// </summary>
        public void OnCardBuyButtonClicked() {
            onCardBuyButtonClicked(_cardInfo);
        }

        public void OnCardSellButtonClicked() {
            onCardSellButtonClicked(_cardInfo);
        }
    }
}

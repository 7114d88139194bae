/*
 * Drives the gacha detail panel, which shows the player's gem, coin and ticket balances, discount
 * and buy-limit badges, and a scroll-snap list of feature cards with a balloon comment for the
 * card on screen. Initialize must run first: it stores the hall model, prepares the web view and
 * scroll snap, and subscribes to gem-change events for as long as this object lives. After that,
 * SetInfo picks either the full three-currency layout or the gem-only layout. AddFeatureCard fills
 * the pages and their comments in matching order. The button handlers do not act on a purchase
 * themselves; they report a Button value through touchHandler.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Gacha;
using Mana.Model.MasterData;
using Mana.Resource;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI
{
    public class GachaDetailContainer : GameBehaviour
    {
        [SerializeField]
        protected UIScrollSnap _scrollSnap;

        [SerializeField]
        protected GachaPatternButton _executeSingleButton;

        [SerializeField]
        protected GachaPatternButton _gemButton;

        [SerializeField]
        protected GachaPatternButton _coinButton;

        [SerializeField]
        protected GachaPatternButton _ticketButton;

        [SerializeField]
        protected GameObject _SCTButtonObject;

        [SerializeField]
        protected GameObject _cardLotListButtonObject;

        [SerializeField]
        protected GameObject _ticketPeriodCautionTextObject;

        [SerializeField]
        protected TextLocalization _useGemTitleTextLocalization;

        [SerializeField]
        protected TextLocalization _useCoinTitleTextLocalization;

        [SerializeField]
        protected TextLocalization _useTicketTitleTextLocalization;

        [SerializeField]
        protected Text _gemResourceNumText;

        [SerializeField]
        protected Text _coinResourceNumText;

        [SerializeField]
        protected Text _ticketResourceNumText;

        [SerializeField]
        protected Text _limitText;

        [SerializeField]
        protected Text _executeTimesText;

        [SerializeField]
        protected Text _balloonText;

        [SerializeField]
        protected Transform _cardScrollParent;

        [SerializeField]
        protected RawImage _ticketImage;

        [SerializeField]
        protected string _openAnimationName = "In";

        [SerializeField]
        protected string _closeAnimationName = "Out";

        [SerializeField]
        protected AnimatorHandler _animatorHandler;

        [SerializeField]
        protected TextLocalization _gemExecuteCostTextLocalization;

        [SerializeField]
        protected GameObject _badgeGameObject;

        [SerializeField]
        protected TextLocalization _badgeTextLocalization;

        [SerializeField]
        protected GameObject _ticketGachaContainer;

        [SerializeField]
        protected GameObject _coinGachaContainer;

        [SerializeField]
        protected GameObject _gemGachaContainer;

        [SerializeField]
        protected GameObject _gemOnlyGachaContainer;

        [SerializeField]
        protected TextLocalization _gemOnlyGachaUseGemTitleTextLocalization;

        [SerializeField]
        protected Text _gemOnlyGachaGemResourceNumText;

        [SerializeField]
        protected TextLocalization _gemOnlyGachaGemExecuteCostTextLocalization;

        [SerializeField]
        protected GameObject _gemOnlyGachaBadgeGameObject;

        [SerializeField]
        protected TextLocalization _gemOnlyGachaBadgeTextLocalization;

        [SerializeField]
        protected Text _gemOnlyDescriptionTitleText;

        [SerializeField]
        protected Text _gemOnlyDescriptionBodyText;

        /// <summary>
        /// Set in Initialize and read by OnClickInfo for its info key, so OnClickInfo needs
        /// Initialize to have run first.
        /// </summary>
        private GachaHallModel _gachaHallModel;
        /// <summary>
        /// Starts as an empty delegate, so OnClickGemPossession can invoke it without a null check
        /// before SetGemPossessionTappedCallback is called.
        /// </summary>
        private Action _gemPossessionTappedCallback = delegate
        {
        };
        /// <summary>
        /// Created with the component, but Initialize must call its Initialize before OnClickInfo
        /// opens a page with it.
        /// </summary>
        private SakashoWebView _webView = new SakashoWebView();

        /// <summary>
        /// Day threshold for SetTicketPeriodCaution: a ticket close date 365 or more days away is
        /// treated as having no real deadline.
        /// </summary>
        private readonly int _INFINITE_DAY = 365;

        /// <summary>
        /// Holds one balloon comment per feature card page, in the order cards were added, so a
        /// page index from the scroll snap is also an index into this list.
        /// </summary>
        protected List<string> _commentList = new List<string>();

        private enum TitleImageIndex
        {
            Japanese,
            English,
        }

        /// <summary>
        /// Starts as a no-op, so taps before a handler is assigned are dropped instead of throwing.
        /// </summary>
        public Action<Button> touchHandler = (Button a) => { };

        /// <summary>
        /// Values reported through touchHandler; this class raises Gem, Coin, Ticket, CardLotList
        /// and Low, and the free-gacha subclass raises Free.
        /// </summary>
        public enum Button
        {
            Gem,
            Coin,
            Ticket,
            Free,
            FeatureCardLeft,
            FeatureCardRight,
            CardLotList,
            Low,

            None,
        }

        /// <summary>
        /// Subscribing to onPageMoveEndCallback here means each call adds one more subscription, so
        /// calling Initialize twice would run OnScrollMoveEndCallback twice per page move.
        /// </summary>
        public void Initialize(GachaHallModel gachaHallModel)
        {
            _webView.Initialize();

            _gachaHallModel = gachaHallModel;
            _scrollSnap.Initialize();
            _scrollSnap.onPageMoveEndCallback += OnScrollMoveEndCallback;

            // AddTo(this) ties the gem-change subscription to this component's GameObject, so
            // UniRx disposes it when the object is destroyed.
            MIDEFEN.DomainEvents.DomainEvents.RegisterCallback<GemChangedEvent>(HandleOnGemChangedEvent).AddTo(this);
        }

        private void HandleOnGemChangedEvent(GemChangedEvent gemChangedEvent)
        {
            // Only the regular gem text is refreshed, not the gem-only layout's text, and plain
            // concatenation drops the grouping that _SetGem applies (12345 shows as "12345", not
            // "12,345").
            if (_gemResourceNumText != null)
            {
                _gemResourceNumText.text = "" + gemChangedEvent.GemNum;
            }
        }

        public void Open()
        {
            // With no animator the panel just stays in its current state; nothing is played and
            // nothing is reported.
            if (_animatorHandler == null)
            {
                return;
            }
            _animatorHandler.Play(_openAnimationName);
        }

        public void Close(Action onClosed)
        {
            // Without an animator, onClosed runs at once; otherwise it waits for the close
            // animation, so callers always get the callback exactly once either way.
            if (_animatorHandler == null)
            {
                onClosed();
                return;
            }
            _animatorHandler.Play(_closeAnimationName, delegate
            {
                onClosed();
            });
        }

        /// <summary>
        /// The SCT and card lot list buttons are shown only for Japanese; every other language
        /// hides them. Subclasses can override this to add their own language handling.
        /// </summary>
        public virtual void SetImageLanguage(SystemLanguage language)
        {
            if (_SCTButtonObject != null)
            {
                _SCTButtonObject.SetActive(language == SystemLanguage.Japanese);
            }
            if (_cardLotListButtonObject != null)
            {
                _cardLotListButtonObject.SetActive(language == SystemLanguage.Japanese);
            }
        }

        public void SetRemainTime(string remainTime)
        {
            if (_limitText != null)
            {
                _limitText.text = remainTime;
            }
        }

        private void _SetGem(int gemNum, bool isGemOnlyGacha)
        {
            // One method serves both layouts: the flag picks the gem-only title and count widgets
            // or the regular ones.
            var textLocalization = isGemOnlyGacha ? _gemOnlyGachaUseGemTitleTextLocalization : _useGemTitleTextLocalization;
            textLocalization.SetValue(GameSingleton<LocalizationManager>.Instance.GetText(Config.GEM_TEXT_KEY));

            var text = isGemOnlyGacha ? _gemOnlyGachaGemResourceNumText : _gemResourceNumText;
            if (text != null)
            {
                // "N0" formats with the current culture's group separator and no decimals, so
                // 12345 becomes "12,345" in an English culture.
                text.text = gemNum.ToString("N0");
            }
        }

        /// <summary>
        /// This can only hide the caution text, never show it, so whatever state the prefab starts
        /// in stays unless the deadline is a year or more away.
        /// </summary>
        public void SetTicketPeriodCaution(TeldaRel.UnixTime closedAt)
        {
            // Both times are converted to JST before subtracting. For example, a close time 400
            // days ahead gives diff.Days = 400, which is at least 365, so the caution is hidden.
            var diff = TimeManager.Instance.GetJSTTime(closedAt.ToDateTime().ToUniversalTime()) - TimeManager.Instance.GetCurrentJSTTime();
            if (_ticketPeriodCautionTextObject && diff.Days >= _INFINITE_DAY)
            {
                _ticketPeriodCautionTextObject.SetActive(false);
            }
        }

        private void _SetTicket(int ticketNum, uint gachaHallId)
        {
            // The ticket icon is loaded per gacha hall, so each hall id picks its own texture.
            _ticketImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GachaTicketIcon, gachaHallId);
            _useTicketTitleTextLocalization.SetValue(GameSingleton<LocalizationManager>.Instance.GetText(Config.TICKET_TEXT_KEY));
            if (_ticketResourceNumText != null)
            {
                _ticketResourceNumText.text = ticketNum.ToString();
            }

            // With zero or fewer tickets the ticket button is disabled. A positive count does not
            // re-enable it here, so enabling depends on the button's starting state.
            if (ticketNum < 1 && _ticketButton != null)
            {
                _ticketButton.SetButtonEnabled(false, true);
            }
        }

        /// <summary>
        /// Mirrors _SetTicket, but the coin count is shown with "N0" grouping.
        /// </summary>
        private void _SetCoin(int coinNum)
        {
            _useCoinTitleTextLocalization.SetValue(GameSingleton<LocalizationManager>.Instance.GetText(Config.COIN_TEXT_KEY));
            if (_coinResourceNumText != null)
            {
                _coinResourceNumText.text = coinNum.ToString("N0");
            }

            // The coin button is disabled when the balance is below 100 (99 disables it, 100
            // leaves it as is). As with tickets, nothing here enables it again.
            if (coinNum < 100 && _coinButton != null)
            {
                _coinButton.SetButtonEnabled(false, true);
            }
        }

        /// <summary>
        /// Fills the panel for one gacha hall. payableResourceType chooses the layout and
        /// discountType chooses the badge. remainBuyLimit only matters when no discount applies,
        /// and the gem-only description strings are only used in that same no-discount case of the
        /// gem-only layout.
        /// </summary>
        public void SetInfo(
            int gemResource,
            int coinResource,
            int ticketResource,
            uint gachaHallId,
            uint gemPrice,
            GachaProduct.DiscountType discountType,
            PayableResourceType payableResourceType,
            int remainBuyLimit,
            string gemOnlyGachaDescriptionTitle,
            string gemOnlyGachaDescriptionBody)
        {
            switch (payableResourceType)
            {
                case PayableResourceType.All:
                    // In the full layout, FirstTimeOnly shows the badge but keeps its existing
                    // text, while both once-a-day types replace the badge text. All three discount
                    // types rewrite the gem cost text with gemPrice.
                    switch (discountType)
                    {
                        case GachaProduct.DiscountType.FirstTimeOnly:
                            _badgeGameObject.SetActive(true);
                            _gemExecuteCostTextLocalization.ReplaceTextByKey("GACHA_DETAIL_EXECUTE_GEM_DISCOUNT_TEXT", "" + gemPrice);
                            break;

                        case GachaProduct.DiscountType.OnceADay:
                            _badgeGameObject.SetActive(true);
                            _badgeTextLocalization.ReplaceTextByKey(
                                "GEM_PURCHASE_PRODUCT_LIST_BADGE_ONCE_A_DAY_DISCOUNT"
                            );
                            _gemExecuteCostTextLocalization.ReplaceTextByKey(
                                "GACHA_DETAIL_EXECUTE_GEM_DISCOUNT_TEXT",
                                "" + gemPrice
                            );
                            break;

                        case GachaProduct.DiscountType.OnceADayWithinOneMonth:
                            _badgeGameObject.SetActive(true);
                            _badgeTextLocalization.ReplaceTextByKey(
                                "GEM_PURCHASE_PRODUCT_LIST_BADGE_ONCE_A_DAY_DISCOUNT"
                            );
                            _gemExecuteCostTextLocalization.ReplaceTextByKey(
                                "GACHA_DETAIL_EXECUTE_GEM_DISCOUNT_TEXT",
                                "" + gemPrice
                            );
                            break;

                        // With no discount, the badge is shown only for a positive remaining buy
                        // limit. For example, a limit of 3 shows the remaining-limit badge with
                        // "3", and 0 leaves the badge as it was.
                        default:
                            if (remainBuyLimit > 0)
                            {
                                _badgeGameObject.SetActive(true);
                                _badgeTextLocalization.ReplaceTextByKey(
                                    "GEM_PURCHASE_PRODUCT_LIST_BADGE_REMAIN_BUY_LIMIT",
                                    "" + remainBuyLimit
                                );
                            }
                            break;
                    }
                    // All three balances are refreshed in the full layout, which can also disable
                    // the coin and ticket buttons.
                    _SetGem(gemResource, false);
                    _SetCoin(coinResource);
                    _SetTicket(ticketResource, gachaHallId);
                    break;

                // The gem-only layout hides the ticket, coin and regular gem containers and shows
                // its own container. Its cost text is set from gemPrice for every discount type,
                // not only discounted ones.
                case PayableResourceType.GemOnly:
                    _ticketGachaContainer.SetActive(false);
                    _coinGachaContainer.SetActive(false);
                    _gemGachaContainer.SetActive(false);
                    _gemOnlyGachaContainer.SetActive(true);
                    _gemOnlyGachaGemExecuteCostTextLocalization.ReplaceTextByKey(
                        "GACHA_DETAIL_EXECUTE_GEM_DISCOUNT_TEXT",
                        "" + gemPrice
                    );
                    switch (discountType)
                    {
                        case GachaProduct.DiscountType.FirstTimeOnly:
                            _gemOnlyGachaBadgeGameObject.SetActive(true);
                            break;

                        case GachaProduct.DiscountType.OnceADay:
                            _gemOnlyGachaBadgeGameObject.SetActive(true);
                            _gemOnlyGachaBadgeTextLocalization.ReplaceTextByKey(
                                "GEM_PURCHASE_PRODUCT_LIST_BADGE_ONCE_A_DAY_DISCOUNT"
                            );
                            break;

                        case GachaProduct.DiscountType.OnceADayWithinOneMonth:
                            _gemOnlyGachaBadgeGameObject.SetActive(true);
                            _gemOnlyGachaBadgeTextLocalization.ReplaceTextByKey("GEM_PURCHASE_PRODUCT_LIST_BADGE_ONCE_A_DAY_DISCOUNT");
                            break;

                        default:
                            if (remainBuyLimit > 0)
                            {
                                _gemOnlyGachaBadgeGameObject.SetActive(true);
                                _gemOnlyGachaBadgeTextLocalization.ReplaceTextByKey(
                                    "GEM_PURCHASE_PRODUCT_LIST_BADGE_REMAIN_BUY_LIMIT",
                                    "" + remainBuyLimit
                                );
                            }
                            // The description title and body are filled only when no discount type
                            // matches, so a discounted gem-only gacha keeps whatever description
                            // text was already there.
                            if (_gemOnlyDescriptionTitleText != null)
                            {
                                _gemOnlyDescriptionTitleText.text = gemOnlyGachaDescriptionTitle;
                            }
                            if (_gemOnlyDescriptionBodyText != null)
                            {
                                _gemOnlyDescriptionBodyText.text = gemOnlyGachaDescriptionBody;
                            }
                            break;
                    }                    
                    _SetGem(gemResource, true);
                    break;

                default:
                    // Any other resource type fails the assert and leaves every widget untouched.
                    MANA_ASSERT.Fail(Config.ErrorCode.UNEXPECTED_VALUE, "不正な PayableResourceType です: " + payableResourceType);
                    break;
            }
        }

        public void OnClickInfo()
        {
            // Uses the general information page unless the hall model has a non-empty
            // InfoUniqueKey, in which case that key's detail page is opened.
            var target = Service.SakashoGetSupportSiteUrlProcess.Target.Information;
            if (!string.IsNullOrEmpty(_gachaHallModel.InfoUniqueKey))
            {
                target = Service.SakashoGetSupportSiteUrlProcess.Target.InformationDetail;
            }
            // The web view result stream runs through the project's exception helpers, which
            // select a retry-or-cancel dialog type and ignore a canceled dialog. AddTo(this) ends
            // the subscription when this object is destroyed.
            _webView.SimpleOpenWebView(target, _gachaHallModel.InfoUniqueKey).RethrowIfSakashoException()
                .ShowDialogIfGameException(Framework.Exception.ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled().Subscribe().AddTo(this);
        }

        public void OnClickGemPossession()
        {
            _gemPossessionTappedCallback();
        }

        /// <summary>
        /// Replaces any earlier callback rather than adding to it, so only the last one set runs.
        /// </summary>
        public void SetGemPossessionTappedCallback(Action gemPossessionTappedCallback)
        {
            _gemPossessionTappedCallback = gemPossessionTappedCallback;
        }

        public void AddFeatureCard(GameObject cardObject, string comment)
        {
            // Passing false for worldPositionStays keeps the card's local layout under the scroll
            // parent, and the scale is reset so the parent's scale does not carry over.
            cardObject.transform.SetParent(_cardScrollParent, false);
            cardObject.transform.localScale = Vector3.one;
            _commentList.Add(comment);
            // The pages are rebuilt after each card so the scroll snap includes the new one. The
            // comment must be added first, so that every page has a matching comment.
            _scrollSnap.InitializePages();
            // The list has at least one entry right after the Add, so the balloon shows the first
            // card's comment whenever a card is added, even if another page is on screen.
            if (_commentList.Count > 0)
            {
                _balloonText.text = _commentList[0];
            }
        }

        public virtual void SetExecuteButtonEnabled(bool singleButtonEnabled)
        {
            if (_executeSingleButton != null)
            {
                _executeSingleButton.SetButtonEnabled(singleButtonEnabled, true);
            }
        }

        /// <summary>
        /// Called by the scroll snap after each page move. The balloon shows the comment stored at
        /// the same index, which relies on AddFeatureCard having added one comment per page in
        /// order.
        /// </summary>
        public void OnScrollMoveEndCallback(GameObject page, int index)
        {
            if (_balloonText != null)
            {
                _balloonText.text = _commentList[index];
            }
        }

        /// <summary>
        /// The purchase handlers do not check balances or button state; they only report which
        /// button was pressed through touchHandler.
        /// </summary>
        public void OnClickPurchaseByGem()
        {
            touchHandler(Button.Gem);
        }

        public void OnClickPurchaseByCoin()
        {
            touchHandler(Button.Coin);
        }

        public void OnClickPurchaseByTicket()
        {
            touchHandler(Button.Ticket);
        }

        public void OnClickCardLotList()
        {
            touchHandler(Button.CardLotList);
        }

        public void OnClickLow()
        {
            touchHandler(Button.Low);
        }
    }
}

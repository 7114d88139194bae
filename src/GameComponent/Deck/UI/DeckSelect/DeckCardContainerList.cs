/*
 * Shows a deck's selectable cards one page at a time, reusing a fixed pool of card containers, and
 * keeps their in-deck counts current while the deck is edited. Initialize spawns the pool and
 * subscribes _OnUpdatePage to the pager's page-move callback. Show filters the cards by alliance,
 * builds page, card and status lookup maps, and sets the page count on the pager. Each page move
 * flips the old cards back, fades the container group out and in, then a coroutine fills the
 * slots. AddCardInDeck and RemoveCardInDeck update both the cached data and any visible container.
 * Hide clears all per-show state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Deck;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.DeckSelect {
    [RequireComponent(typeof(CanvasGroup))]
    public class DeckCardContainerList : GameBehaviour {
        /// <summary>
        /// Sets both the page size and the container pool size, because Initialize spawns exactly
        /// this many containers and no page holds more.
        /// </summary>
        [SerializeField, Tooltip("1ページ当たりの表示数")]
        private int _chunkSize = 6;
        [SerializeField]
        private UIPager _pager;
        [SerializeField]
        private Transform _deckCardContainerParentTransform;
        [SerializeField]
        private CanvasGroup _deckCardContainerParentCanvasGroup;
        [SerializeField]
        private AnimatorHandler _deckCardContainerAnimatorHandler;
        [SerializeField]
        private GameObject _cardContainerPrefab;
        [SerializeField]
        private GameObject _noDeckCardTextContainer;
        /// <summary>
        /// Offset added to the original local position while the list is shown; for example, an
        /// origin of (0, 100) becomes (0, 40).
        /// </summary>
        [SerializeField, Tooltip("デッキ編成時にずらすポジションの移動量")] private Vector2 _deckEditPositionDiff = new Vector2(0f, -60f);
        [SerializeField] private float _fadeInDuration = 0.6f;
        [SerializeField] private float _fadeInDelay = 0.3f;
        
        private CanvasGroup _canvasGroup;
        private bool _visible;
        private Vector3 _originalLocalPosition;
        /// <summary>
        /// Maps a card ID to the container that shows it on the current page only; it is rebuilt on
        /// every page fill, so count updates reach only visible cards.
        /// </summary>
        private Dictionary<uint, DeckEditDeckCardContainer> _deckCardContainerMap = new Dictionary<uint, DeckEditDeckCardContainer>();
        private List<DeckEditDeckCardContainer> _deckCardContainerList = new List<DeckEditDeckCardContainer>();
        private Dictionary<int, List<uint>> _pageIndexToCardIdListMap = new Dictionary<int, List<uint>>();
        private Dictionary<uint, DeckCardContainerArg> _cardIdToArgMap = new Dictionary<uint, DeckCardContainerArg>();
        /// <summary>
        /// Groups the card data by status ID so that adding or removing one card can update every
        /// listed card that shares its status.
        /// </summary>
        private Dictionary<uint, List<DeckCardContainerArg>> _cardStatusIdToArgListMap = new Dictionary<uint, List<DeckCardContainerArg>>();
        /// <summary>
        /// Records which pooled containers already have drag handlers attached; Hide does not clear
        /// it, so handlers are never added twice.
        /// </summary>
        private Dictionary<DeckCardContainerBase, bool> _initializedContainerMap = new Dictionary<DeckCardContainerBase, bool>();
        /// <summary>
        /// Holds the running page-fill coroutine; assigning a new subscription disposes the
        /// previous one, which stops an unfinished fill when the page changes.
        /// </summary>
        private SerialDisposable _coroutineSubscription = new SerialDisposable();
        private List<CardInfo> _lastCardInfoList;
        private UserDeck _lastUserDeck;
        private UserCardPossession _lastUserCardPossession;
        /// <summary>
        /// Page the pager opens on at the next show; Hide resets it to 0 unless asked to keep it.
        /// </summary>
        private int _lastViewedPageIndex;
        
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action<CardInfo> onCardPositiveFlicked = a => { };
        public event Action<CardInfo> onCardNegativeFlicked = a => { };
        public event Action<CardInfo> onDeckCardForEditClicked = a => { };
        
        private CanvasGroup _CachedCanvasGroup {
            // Looks up the CanvasGroup once; Unity's bool conversion also fetches it again if the
            // cached component was destroyed.
            get { return _canvasGroup ? _canvasGroup : (_canvasGroup = GetComponent<CanvasGroup>()); }
        }

        public bool Visible {
            get { return _visible; }
            // Hides by alpha and raycast blocking only, so the GameObject stays active and its
            // components keep running.
            set {
                _visible = value;
                _CachedCanvasGroup.alpha = _visible ? 1f : 0f;
                _CachedCanvasGroup.blocksRaycasts = _visible;
            }
        }

        public void Initialize() {
            _lastViewedPageIndex = 0;
            // Captures the resting position that _ShowCardList offsets from and Hide restores, so
            // Initialize must run before any Show.
            _originalLocalPosition = CachedTransform.localPosition;
            // Ties the coroutine subscription to this component's lifetime, so a running fill
            // stops when the object is destroyed.
            _coroutineSubscription.AddTo(this);
            for (var i = 0; i < _chunkSize; i++) {
                _deckCardContainerList.Add(CommonUITools.SpawnPrefab<DeckEditDeckCardContainer>(_cardContainerPrefab, _deckCardContainerParentTransform, true));
            }
            _pager.Initialize();
            _pager.onPageMoveStartCallback += _OnUpdatePage;
        }

        /// <summary>
        /// Redraws with the arguments from the last full Show and does nothing if none were saved;
        /// the unfiltered list was saved, so the alliance filter is applied again.
        /// </summary>
        public void Show() {
            if (_IsSavedLastArgs()) {
                Show(_lastCardInfoList, _lastUserDeck, _lastUserCardPossession);
            }
        }
        
        public void Show(List<CardInfo> cardInfoList, UserDeck userDeck, UserCardPossession userCardPossession, Action onComplete = null) {
            _Show();
            _ShowCardList(cardInfoList, userDeck, userCardPossession);
            if (onComplete != null) {
                onComplete();
            }
        }

        private void _Show() {
            CachedGameObject.SetActive(true);
            Visible = true;
        }

        private void _ShowCardList(List<CardInfo> cardInfoList, UserDeck userDeck, UserCardPossession userCardPossession) {
            // Saves the inputs before filtering, so a later parameterless Show sees the full list.
            _SaveLastArgs(cardInfoList, userDeck, userCardPossession);
            var deckEditCardInfoPosition = _originalLocalPosition;
            // Assigning a Vector2 to localPosition sets z to 0.
            CachedTransform.localPosition = new Vector2(deckEditCardInfoPosition.x + _deckEditPositionDiff.x, deckEditCardInfoPosition.y + _deckEditPositionDiff.y);
            cardInfoList = _GetAllianceFilteredCardInfoList(cardInfoList, userDeck.AllianceId);
            _InitializePageIndexToArgListMap(cardInfoList, userDeck, userCardPossession);
            _noDeckCardTextContainer.SetActive(cardInfoList.Count == 0);
            // Rounds up so a partial page still counts; for example, 13 cards with 6 per page give
            // 3 pages holding 6, 6 and 1.
            var pageCount = (int) Math.Ceiling((double) cardInfoList.Count / (double) _chunkSize);
            // With no cards, the container group is hidden and ignores input, and only the
            // empty-list text shows.
            _deckCardContainerParentCanvasGroup.alpha = pageCount > 0 ? 1f : 0f;
            _deckCardContainerParentCanvasGroup.blocksRaycasts = pageCount > 0;
            // Reopens the page saved by the last Hide, which is 0 unless that Hide kept it.
            _pager.InitializeView(pageCount, _lastViewedPageIndex);
        }

        private void _SaveLastArgs(List<CardInfo> cardInfoList, UserDeck userDeck, UserCardPossession userCardPossession) {
            _lastCardInfoList = cardInfoList;
            _lastUserDeck = userDeck;
            _lastUserCardPossession = userCardPossession;
        }

        private bool _IsSavedLastArgs() {
            return _lastCardInfoList != null && _lastUserDeck != null && _lastUserCardPossession != null;
        }

        public void Hide(bool shouldSaveLastPageIndex = false) {
            // Negative pager indexes are clamped to 0 so the saved page is always a valid start
            // index.
            _lastViewedPageIndex = shouldSaveLastPageIndex ? Math.Max(0, _pager.CurrentPageIndex) : 0;
            // Flips back only the slots in use on the current page, before the maps that describe
            // that page are cleared.
            if (_pageIndexToCardIdListMap.ContainsKey(_pager.CurrentPageIndex)) {
                var cardIdList = _pageIndexToCardIdListMap[_pager.CurrentPageIndex];
                for (var i = 0; i < cardIdList.Count; i++) {
                    var container = _deckCardContainerList[i];
                    container.PlayAnimation(DeckCard.DeckCardAnimationTrigger.Back);
                }
            }
            if (_coroutineSubscription.Disposable != null) {
                _coroutineSubscription.Disposable.Dispose();
            }
            _pageIndexToCardIdListMap.Clear();
            _cardIdToArgMap.Clear();
            _cardStatusIdToArgListMap.Clear();
            _deckCardContainerMap.Clear();
            // Undoes the offset that _ShowCardList applied, so repeated shows do not add it again.
            CachedTransform.localPosition = _originalLocalPosition;
            Visible = false;
        }

        /// <summary>
        /// Unknown status IDs are ignored. Within the status group, only the card whose ID matches
        /// loses a card count, but every member loses a status count. For example, if cards A and B
        /// share a status and removing A changes A from 2 to 1, the shared count drops from 3 to 2
        /// on both. Containers off the current page are skipped, and their cached data feeds the
        /// next fill.
        /// </summary>
        public void RemoveCardInDeck(CardInfo cardInfo) {
            if (!_cardStatusIdToArgListMap.ContainsKey(cardInfo.CardStatusId)) {
                return;
            }
            var argList = _cardStatusIdToArgListMap[cardInfo.CardStatusId];
            argList.ForEach(arg => {
                var container = _deckCardContainerMap.ContainsKey(arg.CardId) ? _deckCardContainerMap[arg.CardId] : null;
                if (arg.CardId == cardInfo.ID) {
                    arg.DecrementCardNumInDeck();
                    if (container != null) {
                        container.DecrementCardNumInDeck();
                    }
                }
                arg.DecrementCardStatusNumInDeck();
                if (container != null) {
                    container.DecrementCardStatusNumInDeck();
                }
            });
        }

        /// <summary>
        /// Mirrors RemoveCardInDeck: the matching card gains a card count and every card sharing
        /// its status gains a status count, both in the cached data and in any visible container.
        /// </summary>
        public void AddCardInDeck(CardInfo cardInfo) {
            if (!_cardStatusIdToArgListMap.ContainsKey(cardInfo.CardStatusId)) {
                return;
            }
            var argList = _cardStatusIdToArgListMap[cardInfo.CardStatusId];
            argList.ForEach(arg => {
                var container = _deckCardContainerMap.ContainsKey(arg.CardId) ? _deckCardContainerMap[arg.CardId] : null;
                if (arg.CardId == cardInfo.ID) {
                    arg.IncrementCardNumInDeck();
                    if (container != null) {
                        container.IncrementCardNumInDeck();
                    }
                }
                arg.IncrementCardStatusNumInDeck();
                if (container != null) {
                    container.IncrementCardStatusNumInDeck();
                }
            });
        }

        private void _OnUpdatePage(int prevPageIndex, int nextPageIndex, bool isInitialization) {
            var cardIdList = _pageIndexToCardIdListMap[nextPageIndex];
            // Moving forward or staying on the same index slides out left and in from the right,
            // and moving backward does the reverse; for example, going from page 2 to page 1 fades
            // out right and in from left.
            var fadeOutTrigger = prevPageIndex <= nextPageIndex ? DeckCardContainerAnimationTrigger.FadeOutToLeft : DeckCardContainerAnimationTrigger.FadeOutToRight;
            var fadeInTrigger = prevPageIndex <= nextPageIndex ? DeckCardContainerAnimationTrigger.FadeInFromRight : DeckCardContainerAnimationTrigger.FadeInFromLeft;
            // Runs while the group is faded out: it disables slots beyond the page's card count
            // and turns used slots back face-down. For example, a one-card last page disables
            // slots 1 to 5.
            Action fadeOutAction = () => {
                for (var i = cardIdList.Count; i < _chunkSize; i++) {
                    var container = _deckCardContainerList[i];
                    container.CachedGameObject.SetActive(false);
                }
                for (var i = 0; i < cardIdList.Count; i++) {
                    var container = _deckCardContainerList[i];
                    container.CachedGameObject.SetActive(true);
                    container.PlayAnimation(DeckCard.DeckCardAnimationTrigger.Back);
                }
            };
            Action fadeInAction = () => {
                _coroutineSubscription.Disposable = Observable.FromCoroutine(() => _UpdateCardList(nextPageIndex)).Subscribe();
            };
            // The first layout skips the slide animations and runs both steps at once. Otherwise
            // the fill starts only after the fade-out and then the fade-in have finished.
            if (isInitialization) {
                fadeOutAction();
                fadeInAction();
            }
            else {
                _deckCardContainerAnimatorHandler.Play(fadeOutTrigger.ToString(), () => {
                    fadeOutAction();
                    _deckCardContainerAnimatorHandler.Play(fadeInTrigger.ToString(), () => {
                        fadeInAction();
                    }, false);
                }, false);
            }
        }

        private IEnumerator _UpdateCardList(int pageIndex) {
            if (!_pageIndexToCardIdListMap.ContainsKey(pageIndex)) {
                yield break;
            }
            // Cleared first so containers left over from the previous page stop receiving count
            // updates.
            _deckCardContainerMap.Clear();
            var cardIdList = _pageIndexToCardIdListMap[pageIndex];
            for (var i = 0; i < cardIdList.Count; i++) {
                var cardId = cardIdList[i];
                var container = _deckCardContainerList[i];
                var containerArg = _cardIdToArgMap[cardId];
                // Passes the cached counts, which AddCardInDeck and RemoveCardInDeck may have
                // changed since Show, plus whether the card fits the deck's guardian.
                container.Initialize(containerArg.CardInfo, 
                                     containerArg.CardNumInDeck, 
                                     containerArg.CardStatusNumInDeck, 
                                     containerArg.NumInPossession,
                                     containerArg.CardInfo.IsValidDeckGuardianId(_lastUserDeck.GuardianId),
                                     _OnCardPositiveFlicked, 
                                     _OnCardNegativeFlicked, 
                                     _OnDeckCardForEditClicked);
                // Drag handlers are attached once per pooled container; without this check, each
                // page visit would stack another set.
                if (!_initializedContainerMap.ContainsKey(container)) {
                    _RestrictScrollDirection(container);
                    _initializedContainerMap.Add(container, true);
                }
                _deckCardContainerMap[containerArg.CardId] = container;
                container.PlayAnimation(DeckCard.DeckCardAnimationTrigger.BackToFront);
                // Waits one frame per card, so the cards turn face-up one after another.
                yield return null;
            }

        }

        private void _OnCardPositiveFlicked(DeckEditDeckCardContainer container) {
            onCardPositiveFlicked(container.CardInfo);
        }

        private void _OnCardNegativeFlicked(DeckEditDeckCardContainer container) {
            onCardNegativeFlicked(container.CardInfo);
        }

        private void _OnDeckCardForEditClicked(DeckEditDeckCardContainer container) {
            onDeckCardForEditClicked(container.CardInfo);
        }

        private List<CardInfo> _GetAllianceFilteredCardInfoList(List<CardInfo> cardInfoList, uint deckAllianceId) {
            // Keeps cards whose alliance matches the deck's or is the neutral alliance, in their
            // original order.
            return cardInfoList.Where(cardInfo => cardInfo.AllianceId == deckAllianceId || cardInfo.AllianceId == Config.ALLIANCE_NEUTRAL_ID).ToList();
        }
        
        private void _InitializePageIndexToArgListMap(List<CardInfo> cardInfoList, UserDeck userDeck, UserCardPossession userCardPossession) {
            var argList = new List<DeckCardContainerArg>();
            // Each entry stores the card's own count in the deck, the count for its status ID and
            // the number owned, all read once here.
            argList = cardInfoList.Select(cardInfo => new DeckCardContainerArg(cardInfo, userDeck.GetCardNumByCardId(cardInfo.ID), userDeck.GetCardNumByCardStatusId(cardInfo.CardStatusId), userCardPossession.GetCardNumByCardId(cardInfo.ID))).ToList();
            // Splits the entries into consecutive groups of _chunkSize, and page indexes run from
            // 0 in that order.
            var chunks = argList.Chunk(_chunkSize);
            var pageIndex = 0;
            foreach (var chunk in chunks) {
                foreach (var arg in chunk) {
                    if (!_pageIndexToCardIdListMap.ContainsKey(pageIndex)) {
                        _pageIndexToCardIdListMap[pageIndex] = new List<uint>();
                    }
                    _pageIndexToCardIdListMap[pageIndex].Add(arg.CardId);
                    _cardIdToArgMap[arg.CardId] = arg;
                    _AddToCardStatusIdToArgListMap(arg);
                }
                pageIndex++;
            }
        }

        private void _AddToCardStatusIdToArgListMap(DeckCardContainerArg arg) {
            var cardStatusId = arg.CardInfo.CardStatusId;
            if (!_cardStatusIdToArgListMap.ContainsKey(cardStatusId)) {
                _cardStatusIdToArgListMap[cardStatusId] = new List<DeckCardContainerArg>();
            }
            _cardStatusIdToArgListMap[cardStatusId].Add(arg);
        }

        private void _RestrictScrollDirection(DeckEditDeckCardContainer container) {
            var uiFlick = container.GetComponent<UIFlick>();
            var uiEventTrigger = container.GetComponent<UIEventTrigger>();
            var uiGameButton = container.GetComponent<UIGameButton>();
            // The flick starts disabled, so a drag goes to the pager unless it turns vertical.
            uiFlick.enabled = false;
            // Disables the button while dragging so that releasing a drag is not also taken as a
            // click, and starts a pager drag in case the motion is horizontal.
            uiEventTrigger.onBeginDrag += eventData => {
                uiGameButton.interactable = false;
                _pager.OnBeginDrag(eventData);
            };
            // Only vertical drags reach the card's flick, which raises the positive or negative
            // flick events through the container.
            uiEventTrigger.onBeginVerticalDrag += eventData => {
                uiFlick.OnBeginDrag(eventData);
            };
            uiEventTrigger.onHorizontalDrag += eventData => {
                uiFlick.enabled = false;
                _pager.OnDrag(eventData);
            };
            uiEventTrigger.onVerticalDrag += eventData => {
                uiFlick.enabled = true;
            };
            // Restores the button and turns the flick off again, so the next drag starts as a
            // pager drag.
            uiEventTrigger.onEndDrag += eventData => {
                uiGameButton.interactable = true;
                uiFlick.enabled = false;
            };
        }
        
        /// <summary>
        /// Mutable per-card record of deck and possession counts; it outlives page changes, so a
        /// card shows its current counts when its page is shown again.
        /// </summary>
        private class DeckCardContainerArg {
            /// <summary>
            /// Derived from CardInfo, so the lookup keys always match the card's ID.
            /// </summary>
            public uint CardId {
                get {
                    return CardInfo.ID;
                }
            }
            public CardInfo CardInfo { get; private set; }
            public int CardNumInDeck { get; private set; }
            public int CardStatusNumInDeck { get; private set; }
            public int NumInPossession { get; private set; }

            public DeckCardContainerArg(CardInfo cardInfo, int cardNumInDeck, int cardStatusNumInDeck, int numInPossession) {
                CardInfo = cardInfo;
                CardNumInDeck = cardNumInDeck;
                CardStatusNumInDeck = cardStatusNumInDeck;
                NumInPossession = numInPossession;
            }
            
            public void IncrementCardNumInDeck() {
                CardNumInDeck++;
            }

            public void DecrementCardNumInDeck() {
                CardNumInDeck--;
            }

            public void IncrementCardStatusNumInDeck() {
                CardStatusNumInDeck++;
            }

            public void DecrementCardStatusNumInDeck() {
                CardStatusNumInDeck--;
            }
        }

        private enum DeckCardContainerAnimationTrigger {
            FadeOutToLeft,
            FadeInFromLeft,
            FadeOutToRight,
            FadeInFromRight,
        }
    }
}

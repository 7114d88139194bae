/*
 * Splits a list of cards into pages of fixed size and shows one page at a time in a small pool of
 * reusable slot containers, with animated page changes. Show sorts the cards, builds a list of
 * card IDs for each page and a map from card ID to its counts, then gives the page count to the
 * pager. When the pager reports a page move, _OnUpdatePage plays the slide animations and starts a
 * coroutine that fills the slots one card per frame. Initialize must run before Show, because it
 * spawns the slots and subscribes to the pager; Hide stops the fill and clears both maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Deck.UI;
using Mana.GameComponent.Deck.UI.DeckSelect;
using static Mana.GameComponent.Deck.UI.DeckSelect.DeckCard;
using Mana.GameComponent.Deck.UI.Recipe;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Deck;

namespace Mana.GameComponent.Deck.UI.Recipe
{
    /// <summary>
    /// The CanvasGroup is required because Visible and the first-page fade both drive its alpha.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class DeckRecipeCardContainerList : GameBehaviour
    {
        [SerializeField]
        UIPager _pager = null;

        /// <summary>
        /// Sets both the number of slots spawned in Initialize and the number of cards per page;
        /// for example, 13 cards with a size of 6 give pages of 6, 6 and 1.
        /// </summary>
        [SerializeField, Tooltip("1ページあたりのカードの表示枚数")]
        int _chunkSize = 6;

        [SerializeField, Tooltip("カード1枚毎の描画間隔")]
        private float _duration = 0.05f;

        [SerializeField]
        float _fadeInDuration = 0.6f;

        [SerializeField]
        float _fadeInDelay = 0.3f;

        [SerializeField]
        Transform _deckCardContainerParentTransform = null;

        [SerializeField]
        CanvasGroup _deckCardContainerParentCanvasGroup = null;

        [SerializeField]
        AnimatorHandler _deckCardContainerAnimatorHandler;

        [SerializeField]
        GameObject _cardContainerPrefab = null;

        /// <summary>
        /// Holds the running card-fill coroutine; assigning a new subscription disposes the old
        /// one, so a quick second page change stops the earlier fill.
        /// </summary>
        SerialDisposable _coroutineSubscription = new SerialDisposable();

        Dictionary<uint, DeckRecipeDeckCardContainer> _deckCardContainerMap = new Dictionary<uint, DeckRecipeDeckCardContainer>();
        /// <summary>
        /// The slot pool; slot i always shows the i-th card of the current page.
        /// </summary>
        List<DeckRecipeDeckCardContainer> _deckCardContainerList = new List<DeckRecipeDeckCardContainer>();

        /// <summary>
        /// Card IDs for each page in sorted order; if an ID appears twice in the input, it is
        /// listed twice but has only one entry in _cardIdToArgMap, where the later card wins.
        /// </summary>
        Dictionary<int, List<uint>> _pageIndexToCardIdListMap = new Dictionary<int, List<uint>>();
        Dictionary<uint, DeckCardContainerArg> _cardIdToArgMap = new Dictionary<uint, DeckCardContainerArg>();

        public int CurrentPageIndex
        {
            get { return _pager.CurrentPageIndex; }
        }

        CanvasGroup _canvasGroup;
        /// <summary>
        /// Fetched lazily on first use and then cached.
        /// </summary>
        CanvasGroup _CachedCanvasGroup
        {
            get
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }
                return _canvasGroup;
            }
        }

        bool _visible;
        /// <summary>
        /// Setting this changes alpha and raycast blocking together, so a hidden list also ignores
        /// clicks.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                if (_CachedCanvasGroup != null)
                {
                    _CachedCanvasGroup.alpha = _visible ? 1 : 0;
                    _CachedCanvasGroup.blocksRaycasts = _visible;
                }
            }
        }

        Action<CardInfo> _onDeckCardClicked;

        Tweener _showCardListTweener;

        #region
        /// <summary>
        /// Should be called once; each call spawns another _chunkSize slots. AddTo ties the fill
        /// subscription to this object's lifetime.
        /// </summary>
        public virtual void Initialize()
        {
            _coroutineSubscription.AddTo(this);

            for (int i = 0; i < _chunkSize; i++)
            {
                _deckCardContainerList.Add(CommonUITools.SpawnPrefab<DeckRecipeDeckCardContainer>(_cardContainerPrefab, _deckCardContainerParentTransform));
            }
            _pager.Initialize();
            _pager.onPageMoveStartCallback += _OnUpdatePage;
        }

        public void SetEvent(Action<CardInfo> onDeckCardClicked = null)
        {
            _onDeckCardClicked = onDeckCardClicked;
        }
        #endregion

        #region Show/Hide
        /// <summary>
        /// Rebuilds the page maps from fresh deck and possession counts, then hands the page count
        /// and start page to the pager; the page contents are drawn later through _OnUpdatePage.
        /// </summary>
        public void Show(List<CardInfo> cardInfoList, UserDeck userDeck, UserCardPossession userCardPossession, int pageIndex = 0)
        {
            CachedGameObject.SetActive(true);
            _InitializePageIndexToArgListMap(cardInfoList, userDeck, userCardPossession);
            // For example, 7 cards with a size of 6 give ceil(7/6) = 2 pages; an empty list gives
            // 0, which hides the container parent and stops it from taking clicks.
            var maxPageNum = (int)Math.Ceiling((double)cardInfoList.Count / _chunkSize);
            _deckCardContainerParentCanvasGroup.alpha = (maxPageNum > 0) ? 1 : 0;
            _deckCardContainerParentCanvasGroup.blocksRaycasts = (maxPageNum > 0);
            _pager.InitializeView(maxPageNum, pageIndex);
        }

        public void Hide(Action callback = null)
        {
            callback = callback ?? (() => { });
            // Kill(false) stops the first-page fade without completing it, so its OnComplete
            // cannot set Visible back to true after hiding.
            _showCardListTweener.Kill(false);
            // Flips back only the slots that hold a card on the current page; the check covers a
            // Hide with no pages built.
            if (_pageIndexToCardIdListMap.ContainsKey(_pager.CurrentPageIndex))
            {
                var cardIdList = _pageIndexToCardIdListMap[_pager.CurrentPageIndex];
                for (int i = 0; i < cardIdList.Count; i++)
                {
                    var container = _deckCardContainerList[i];
                    container.PlayAnimation(DeckCardAnimationTrigger.Back);
                }
            }
            // The fill coroutine reads _cardIdToArgMap, so it is stopped before the maps are
            // cleared below.
            if (_coroutineSubscription.Disposable != null)
            {
                _coroutineSubscription.Disposable.Dispose();
            }
            _pageIndexToCardIdListMap.Clear();
            _cardIdToArgMap.Clear();
            Visible = false;
            callback();
        }

        void _InitializePageIndexToArgListMap(List<CardInfo> cardInfoList, UserDeck userDeck, UserCardPossession userCardPossession)
        {
            // Sorted by cost, then card type, then status ID; the deck and possession counts are
            // read once here, so each page shows the counts as they were at Show time.
            var sortedCardInfoList = cardInfoList.OrderBy(cardInfo => cardInfo.Cost)
                .ThenBy(cardInfo => (int)cardInfo.CardType)
                .ThenBy(cardInfo => cardInfo.CardStatusId)
                .Select(cardInfo => new DeckCardContainerArg(cardInfo, userDeck.GetCardNumByCardId(cardInfo.ID), userDeck.GetCardNumByCardStatusId(cardInfo.CardStatusId), userCardPossession.GetCardNumByCardStatusId(cardInfo.CardStatusId))).ToList();

            _pageIndexToCardIdListMap.Clear();
            _cardIdToArgMap.Clear();
            var pageIndex = 0;
            // Chunk yields consecutive groups, so only the last page can be short; empty input
            // creates no page entries.
            foreach (var chunk in sortedCardInfoList.Chunk(_chunkSize))
            {
                foreach (var containerArg in chunk)
                {
                    if (!_pageIndexToCardIdListMap.ContainsKey(pageIndex))
                    {
                        _pageIndexToCardIdListMap[pageIndex] = new List<uint>();
                    }
                    _pageIndexToCardIdListMap[pageIndex].Add(containerArg.CardId);
                    _cardIdToArgMap[containerArg.CardId] = containerArg;
                }
                pageIndex++;
            }
        }
        #endregion

        #region DeckCardContainer
        void _OnDeckCardClicked(DeckCardContainerBase container)
        {
            _onDeckCardClicked.Run(container.CardInfo);
        }

        /// <summary>
        /// ページを更新します
        /// </summary>
        private void _OnUpdatePage(int prevPageIndex, int nextPageIndex, bool isInitialization)
        {
            // Moving forward, or to the same page, slides out to the left and in from the right;
            // moving back does the reverse.
            var fadeOutTrigger = (prevPageIndex <= nextPageIndex) ? DeckCardContainerAnimationTrigger.FadeOutToLeft : DeckCardContainerAnimationTrigger.FadeOutToRight;
            // nextPageIndex must be a page built by Show, since the indexer requires the key.
            var cardIdList = _pageIndexToCardIdListMap[nextPageIndex];
            var fadeInTrigger = (prevPageIndex <= nextPageIndex) ? DeckCardContainerAnimationTrigger.FadeInFromRight : DeckCardContainerAnimationTrigger.FadeInFromLeft;
            // Runs between the two slides: unused slots are deactivated, and used slots are
            // activated and turned to their back before new content arrives.
            Action fadeOutAction = () =>
            {
                for (int i = cardIdList.Count; i < _chunkSize; i++)
                {
                    var container = _deckCardContainerList[i];
                    container.CachedGameObject.SetActive(false);
                }
                for (int i = 0; i < cardIdList.Count; i++)
                {
                    var container = _deckCardContainerList[i];
                    container.CachedGameObject.SetActive(true);
                    container.PlayAnimation(DeckCardAnimationTrigger.Back);
                }
            };
            // Routed through the SerialDisposable so that Hide or a newer page change can stop the
            // fill.
            Action fadeInAction = () =>
            {
                _coroutineSubscription.Disposable = Observable.FromCoroutine(() => _UpdateCardList(nextPageIndex)).Subscribe();
            };

            // The first display skips the slide: the whole group fades to full alpha after a
            // delay, and only then are Visible and raycasts turned on and the cards filled.
            if (isInitialization)
            {
                fadeOutAction();
                _showCardListTweener = _CachedCanvasGroup.DOFade(1, _fadeInDuration)
                .SetDelay(_fadeInDelay)
                .OnComplete(() =>
                {
                    Visible = true;
                    fadeInAction();
                });
                return;
            }

            // The fade-in animation starts only after the fade-out completes, and the fill starts
            // only after the fade-in, so slots change while they are off screen.
            _deckCardContainerAnimatorHandler.Play(fadeOutTrigger.ToString(), () =>
            {
                fadeOutAction();
                _deckCardContainerAnimatorHandler.Play(fadeInTrigger.ToString(), () =>
                {
                    fadeInAction();
                }, false);
            }, false);
        }

        /// <summary>
        /// Waits one frame, then initializes and flips one card per frame to give a staggered
        /// reveal. It exits at once if the page no longer exists, for example after Hide.
        /// </summary>
        IEnumerator _UpdateCardList(int pageIndex)
        {
            if (!_pageIndexToCardIdListMap.ContainsKey(pageIndex))
            {
                yield break;
            }

            var cardIdList = _pageIndexToCardIdListMap[pageIndex];
            yield return null;

            for (int i = 0; i < cardIdList.Count; i++)
            {
                var cardId = cardIdList[i];
                var container = _deckCardContainerList[i];
                var containerArg = _cardIdToArgMap[cardId];
                container.Initialize(containerArg.CardInfo, containerArg.CardNumInDeck, containerArg.CardStatusNumInDeck, containerArg.NumInPossession, _OnDeckCardClicked);
                container.PlayAnimation(DeckCardAnimationTrigger.BackToFront);
                yield return null;
            }
        }
        #endregion

        /// <summary>
        /// Counts for one card: copies of this card ID in the deck, deck copies sharing its status
        /// ID, and owned copies of that status ID.
        /// </summary>
        class DeckCardContainerArg
        {
            public DeckCardContainerArg(CardInfo cardInfo, int cardNumInDeck, int cardStatusNumInDeck, int numInPossession)
            {
                CardInfo = cardInfo;
                CardNumInDeck = cardNumInDeck;
                CardStatusNumInDeck = cardStatusNumInDeck;
                NumInPossession = numInPossession;
            }

            public uint CardId
            {
                get { return CardInfo.ID; }
            }

            public CardInfo CardInfo
            {
                get; private set;
            }

            public int CardNumInDeck
            {
                get; private set;
            }

            public int CardStatusNumInDeck
            {
                get; private set;
            }

            public int NumInPossession
            {
                get; private set;
            }

            public void IncrementCardNumInDeck()
            {
                CardNumInDeck++;
            }

            public void DecrementCardNumInDeck()
            {
                CardNumInDeck--;
            }

            public void IncrementCardStatusNumInDeck()
            {
                CardStatusNumInDeck++;
            }

            public void DecrementCardStatusNumInDeck()
            {
                CardStatusNumInDeck--;
            }
        }

        /// <summary>
        /// Members are sent to the animator handler as strings via ToString, so renaming a member
        /// changes the trigger name sent.
        /// </summary>
        enum DeckCardContainerAnimationTrigger
        {
            FadeOutToLeft,
            FadeInFromLeft,
            FadeOutToRight,
            FadeInFromRight,
        }
    }
}

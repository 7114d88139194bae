/*
 * Shows a list of cards in pages of _chunkSize, using a fixed pool of containers that Initialize
 * spawns once and that every page reuses. Show sorts the cards and splits them into pages. It
 * builds per-card count records keyed by card id, grouped by card-status id, then hands the page
 * count to the pager. _OnUpdatePage is registered as the pager's page-move-start callback; it
 * animates the pool out and in, then starts the _UpdateCardList coroutine, which fills one
 * container per frame. AddCardInDeck and RemoveCardInDeck keep those records and any drawn
 * containers in step, Hide clears all page data, and Reload is Hide followed by Show on the same
 * page.
 */
using DG.Tweening;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Deck;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UniRx;
using System.Linq;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Deck.UI.DeckSelect
{
    /// <summary>デッキにいるカード一覧画面クラス</summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class DeckDetailCardContainerList : GameBehaviour
    {
        /// <summary>
        /// Sets both the page size and the size of the container pool. For example, 14 cards with a
        /// value of 6 give three pages holding 6, 6 and 2 cards.
        /// </summary>
        [Tooltip("1ページあたりのカードの表示枚数"), SerializeField]
        private int _chunkSize = 6;

        [SerializeField]
        private UIPager _pager; // UIPagerコンポーネント

        [SerializeField]
        private Transform _deckCardContainerParentTransform; // カードコンテナのParent

        [SerializeField]
        private CanvasGroup _deckCardContainerParentCanvasGroup; // カードコンテナのParent

        [SerializeField]
        private AnimatorHandler _deckCardContainerAnimatorHandler; // カードコンテナのParent

        [SerializeField]
        private GameObject _cardContainerPrefab; // カードコンテナのプレハブ

        [Tooltip("デッキ編成時にずらすポジションの移動量"), SerializeField]
        private Vector2 _deckEditPositionDiff = new Vector2(0f, -60f);

        [SerializeField]
        private float _fadeInDelay;

        [SerializeField]
        private float _fadeInDuration = 0.3f;

        private Action<CardInfo> _onCardPositiveFlicked;                // カードが小ジェスチャー（編成時のジェスチャー）されたイベント
        private Action<CardInfo> _onCardNegativeFlicked;                // カードがジェスチャー終了されたイベント
        private Action<CardInfo> _onDeckCardClicked;                    // カードをクリックされたイベント (カードの詳細が見れる)

        private CanvasGroup _canvasGroup;
        private bool _visible;

        /// <summary>
        /// The initial whole-list fade started in _OnUpdatePage; Hide kills it.
        /// </summary>
        private Tweener _showCardListTweener;
        private IEnumerator _showCardListCoroutine;
        /// <summary>
        /// Assigning a new Disposable to a UniRx SerialDisposable disposes the previous one, so at
        /// most one _UpdateCardList coroutine is running at a time.
        /// </summary>
        private SerialDisposable _coroutineSubscription = new SerialDisposable();

        /// <summary>
        /// Filled only as a page's cards are drawn, so it holds just the current page's cards that have
        /// been shown; other cards have no entry and get only their arg updated on add/remove.
        /// </summary>
        private Dictionary<uint, DeckDetailDeckCardContainer> _cardIdToContainerMap = new Dictionary<uint, DeckDetailDeckCardContainer>();
        /// <summary>
        /// Index i shows the i-th card of whichever page is current, so the pool needs at least as
        /// many entries as the longest page.
        /// </summary>
        private List<DeckDetailDeckCardContainer> _deckCardContainerList = new List<DeckDetailDeckCardContainer>(); // 各ページの最大表示数
        /// <summary>
        /// Card-status id maps to the records of every listed card that shares it, so one add or
        /// remove can update the shared status count on all of them.
        /// </summary>
        private Dictionary<uint, List<DeckCardContainerArg>> _cardStatusIdToArgListMap = new Dictionary<uint, List<DeckCardContainerArg>>(); // 同名のカード一覧

        private Vector3 _originalLocalPosition;
        private bool _isEditable;
        private DisplayMode _displayMode;
        /// <summary>
        /// Records pool containers whose drag events are already hooked, so the handlers are
        /// attached only once even though containers are reused across pages.
        /// </summary>
        private Dictionary<DeckCardContainerBase, bool> _initializedContainerMap = new Dictionary<DeckCardContainerBase, bool>();
        private uint _deckGuardianId;

        /// <summary>
        /// Page index maps to card ids in the sorted display order; the position in the list is
        /// also the pool index used to show that card.
        /// </summary>
        private Dictionary<int, List<uint>> _pageIndexToCardIdListMap = new Dictionary<int, List<uint>>();
        /// <summary>
        /// These records outlive page changes, so counts changed while a card is off-page are still
        /// correct when its page is drawn again.
        /// </summary>
        private Dictionary<uint, DeckCardContainerArg> _cardIdToArgMap = new Dictionary<uint, DeckCardContainerArg>();

        /// <summary>
        /// The member names are sent as animator trigger strings through ToString, so they must
        /// match the animator's trigger names.
        /// </summary>
        private enum DeckCardContainerAnimationTrigger
        {
            FadeOutToLeft,
            FadeInFromLeft,
            FadeOutToRight,
            FadeInFromRight,
        }

        /// <summary>カードコンテナ渡す用のクラス</summary>
        private class DeckCardContainerArg
        {
            public CardInfo CardInfo { get; private set; }
            public int CardNumInDeck { get; private set; }
            public int CardStatusNumInDeck { get; private set; }
            public int NumInPossession { get; private set; }
            public uint CardId { get { return CardInfo.ID; } }

            public DeckCardContainerArg(CardInfo cardInfo, int cardNumInDeck, int cardStatusNumInDeck, int numInPossession)
            {
                CardInfo = cardInfo;
                CardNumInDeck = cardNumInDeck;
                CardStatusNumInDeck = cardStatusNumInDeck;
                NumInPossession = numInPossession;
            }

            public void IncrementCardNumInDeck() { CardNumInDeck++; }
            public void DecrementCardNumInDeck() { CardNumInDeck--; }
            public void IncrementCardStatusNumInDeck() { CardStatusNumInDeck++; }
            public void DecrementCardStatusNumInDeck() { CardStatusNumInDeck--; }
        }

        public enum DisplayMode
        {
            BeforeBattle, // バトルするとき
            BeforeEdit,   // 編集前
            EditableDetail, // 編集できる詳細
            EditableDeck, // 編集できるデッキの詳細（デッキ一覧から開く）
            ReadableDeck, // 読み取り専用のデッキの詳細
        }

        /// <summary>
        /// Looks up the CanvasGroup lazily on first use; RequireComponent guarantees one is on the
        /// object.
        /// </summary>
        private CanvasGroup _CachedCanvasGroup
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

        /// <summary>被リファレンスの表示の状態を取得する</summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }

            // Hides by setting alpha to 0 and blocking raycasts instead of deactivating the
            // object, so the object stays active while hidden.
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

        /// <summary>初期化(初回だけ)</summary>
        public virtual void Initialize()
        {
            _originalLocalPosition = CachedTransform.localPosition;

            // Ties the serial disposable to this component's lifetime, so a running coroutine is
            // disposed when the component is destroyed.
            _coroutineSubscription.AddTo(this);
            for (int i = 0; i < _chunkSize; i++)
            {
                _deckCardContainerList.Add(CommonUITools.SpawnPrefab<DeckDetailDeckCardContainer>(_cardContainerPrefab, _deckCardContainerParentTransform));
            }

            _pager.Initialize();
            // From here on, the pager drives what is drawn through _OnUpdatePage.
            _pager.onPageMoveStartCallback += _OnUpdatePage;
        }

        /// <summary>カードコンテナのイベントを設定する</summary>
        public void SetEvents(Action<CardInfo> onCardPositiveFlicked = null,
                              Action<CardInfo> onCardNegativeFlicked = null,
                              Action<CardInfo> onDeckCardClicked = null)
        {
            _onCardPositiveFlicked = onCardPositiveFlicked;
            _onCardNegativeFlicked = onCardNegativeFlicked;
            _onDeckCardClicked = onDeckCardClicked;
        }

        /// <summary>表示する</summary>
        public void Show()
        {
            CachedGameObject.SetActive(true);
            Visible = true;
        }

        /// <summary>カードコンテナをセットして表示する</summary>
        public void Show(List<CardInfo> cardInfoList,
                         UserDeck userDeck,
                         UserCardPossession userCardPossession,
                         bool isEditable,
                         DisplayMode displayMode,
                         int pageIndex = 0)
        {
            // Stored so that Reload can call Show again with the same mode.
            _isEditable = isEditable;
            _displayMode = displayMode;
            _deckGuardianId = userDeck.GuardianId;

            CachedGameObject.SetActive(true);
            // The page maps are only appended to, so they must start empty; Reload and Hide clear
            // them beforehand.
            _InitializePageIndexToArgListMap(cardInfoList, userDeck, userCardPossession);
            // Rounds up so a partial page still counts: 13 cards with 6 per page is 13/6 ≈ 2.17,
            // giving 3 pages. With no cards the result is 0, and the container parent below
            // becomes invisible and takes no clicks.
            var pageCount = (int)System.Math.Ceiling((double)cardInfoList.Count / _chunkSize);
            _deckCardContainerParentCanvasGroup.alpha = pageCount > 0 ? 1 : 0;
            _deckCardContainerParentCanvasGroup.blocksRaycasts = pageCount > 0;

            _pager.InitializeView(pageCount, pageIndex);
        }

        /// <summary>カードコンテナをリロードする</summary>
        public void Reload(List<CardInfo> cardInfoList, UserDeck userDeck, UserCardPossession userCardPossession)
        {
            // Hide runs its callback synchronously at its end and does not reset the pager.
            // CurrentPageIndex therefore still names the page that was shown, and the reload
            // returns to it.
            Hide(() =>
            {
                Show(cardInfoList, userDeck, userCardPossession, _isEditable, _displayMode, _pager.CurrentPageIndex);
            });
        }

        /// <summary>非表示</summary>
        public void Hide(System.Action callback = null)
        {
            // A null callback becomes a no-op, so the final call needs no check.
            callback = callback ?? (() => { });

            // Kill(false) stops the initial fade without completing it, so its OnComplete does not
            // set Visible or start filling containers.
            _showCardListTweener.Kill(false);

            // Only the containers holding cards on the current page are flipped back; the page's
            // card count gives how many.
            if (_pageIndexToCardIdListMap.ContainsKey(_pager.CurrentPageIndex))
            {
                var cardIdList = _pageIndexToCardIdListMap[_pager.CurrentPageIndex];
                for (int i = 0; i < cardIdList.Count; i++)
                {
                    var container = _deckCardContainerList[i];
                    container.PlayAnimation(DeckCard.DeckCardAnimationTrigger.Back);
                }
            }

            // Stops a container-filling coroutine that is still running, so it does not go on
            // reading the maps cleared just below.
            if (_coroutineSubscription.Disposable != null)
            {
                _coroutineSubscription.Disposable.Dispose();
            }

            _pageIndexToCardIdListMap.Clear();
            _cardIdToContainerMap.Clear();
            _cardIdToArgMap.Clear();
            _cardStatusIdToArgListMap.Clear();

            Visible = false;
            callback();
        }

        /// <summary>指定のカードをDeckから見て削除する</summary>
        public void RemoveCardInDeck(CardInfo cardInfo)
        {
            // A card whose status id was not listed in the last Show has no record, so the call
            // does nothing.
            if (!_cardStatusIdToArgListMap.ContainsKey(cardInfo.CardStatusId)) { return; }

            var argList = _cardStatusIdToArgListMap[cardInfo.CardStatusId];
            // Every record sharing the status id loses one status count, and only the record for
            // this card id also loses its own count. For example, if A has 2 copies and B has 1
            // (status count 3), removing A leaves A at 1 and both status counts at 2.
            argList.ForEach(arg =>
            {
                // Only cards drawn on the current page have a container, so off-page cards update
                // just their record.
                var deckCardContainer = _cardIdToContainerMap.ContainsKey(arg.CardId) ? _cardIdToContainerMap[arg.CardId] : null;

                // 対象カードのContainerに関する処理
                if (arg.CardId == cardInfo.ID)
                {
                    arg.DecrementCardNumInDeck();

                    if (deckCardContainer != null)
                    {
                        deckCardContainer.DecrementCardNumInDeck();
                    }
                }

                // コンテナ全体に共通処理
                arg.DecrementCardStatusNumInDeck();
                if (deckCardContainer != null)
                {
                    deckCardContainer.DecrementCardStatusNumInDeck();
                }
            });
        }

        /// <summary>指定のカードをDeckに追加する</summary>
        public void AddCardInDeck(CardInfo cardInfo)
        {
            // Mirror of RemoveCardInDeck: the status count rises on every record sharing the
            // status id, and the card's own count rises only on the matching card id.
            if (!_cardStatusIdToArgListMap.ContainsKey(cardInfo.CardStatusId)) { return; }

            var argList = _cardStatusIdToArgListMap[cardInfo.CardStatusId];
            argList.ForEach(arg =>
            {
                var deckCardContainer = _cardIdToContainerMap.ContainsKey(arg.CardId) ? _cardIdToContainerMap[arg.CardId] : null;

                // 対象カードのContainerに関する処理
                if (arg.CardId == cardInfo.ID)
                {
                    arg.IncrementCardNumInDeck();

                    if (deckCardContainer != null)
                    {
                        deckCardContainer.IncrementCardNumInDeck();
                    }
                }

                // コンテナ全体に共通処理
                arg.IncrementCardStatusNumInDeck();
                if (deckCardContainer != null)
                {
                    deckCardContainer.IncrementCardStatusNumInDeck();
                }
            });
        }

        /// <summary>カードコンテナがPositiveFlickされたとき</summary>
        private void _OnCardPositiveFlicked(DeckCardContainerBase container)
        {
            // These three handlers turn container callbacks into the external Action<CardInfo>
            // callbacks by passing the container's CardInfo.
            _onCardPositiveFlicked.Run(container.CardInfo);
        }

        /// <summary>カードコンテナがNegativeFlickされたとき</summary>
        private void _OnCardNegativeFlicked(DeckCardContainerBase container)
        {
            _onCardNegativeFlicked.Run(container.CardInfo);
        }

        /// <summary>カードコンテナがクリックされたとき</summary>
        private void _OnDeckCardClicked(DeckCardContainerBase container)
        {
            _onDeckCardClicked.Run(container.CardInfo);
        }

        /// <summary>ページが移動したとき</summary>
        private void _OnUpdatePage(int prevPageIndex, int nextPageIndex, bool isInitialization)
        {
            var nextTrigger = DeckCardContainerAnimationTrigger.FadeOutToLeft;
            var fadeInTrigger = DeckCardContainerAnimationTrigger.FadeInFromRight;
            // nextPageIndex must be a page built by _InitializePageIndexToArgListMap; otherwise
            // the indexer throws KeyNotFoundException.
            var cardIdList = _pageIndexToCardIdListMap[nextPageIndex];

            // 方向を決定
            if (prevPageIndex <= nextPageIndex)
            {
                nextTrigger = DeckCardContainerAnimationTrigger.FadeOutToLeft;
                fadeInTrigger = DeckCardContainerAnimationTrigger.FadeInFromRight;
            }
            else 
            {
                nextTrigger = DeckCardContainerAnimationTrigger.FadeOutToRight;
                fadeInTrigger = DeckCardContainerAnimationTrigger.FadeInFromLeft;
            }

            // 必要のないコンテナを非表示にする
            System.Action fadeOutAction = () =>
            {
                // 余計なContainerを非表示にする
                for (int i = cardIdList.Count; i < _chunkSize; i++)
                {
                    var container = _deckCardContainerList[i];
                    container.CachedGameObject.SetActive(false);
                }

                for (int i = 0; i < cardIdList.Count; i++)
                {
                    var container = _deckCardContainerList[i];

                    // 必要なContainerを表示する
                    container.CachedGameObject.SetActive(true);
                    // Containers stay face down until _UpdateCardList flips each one with
                    // BackToFront.
                    container.PlayAnimation(DeckCard.DeckCardAnimationTrigger.Back);
                }
            };

            System.Action fadeInAction = () =>
            {
                // Replacing the serial disposable disposes any coroutine still filling the
                // previous page before this one starts.
                _coroutineSubscription.Disposable = Observable
                    .FromCoroutine(() => _UpdateCardList(nextPageIndex))
                    .Subscribe();
            };

            // On first display, the whole list fades in after _fadeInDelay, and only then becomes
            // Visible and starts filling. On later page moves, the slide-out animation finishes
            // first, then the containers are swapped, then the slide-in plays, and filling starts
            // after it.
            if (isInitialization)
            {
                fadeOutAction();

                _showCardListTweener = _CachedCanvasGroup
                    .DOFade(1, _fadeInDuration)
                    .SetDelay(_fadeInDelay)
                    .OnComplete(() =>
                    {
                        Visible = true;
                        fadeInAction();
                    });
            }
            else
            {
                _deckCardContainerAnimatorHandler.Play(nextTrigger.ToString(), () =>
                {
                    fadeOutAction();
                    _deckCardContainerAnimatorHandler.Play(fadeInTrigger.ToString(), fadeInAction);
                });
            }
        }

        /// <summary>カードリストを更新する</summary>
        private IEnumerator _UpdateCardList(int pageIndex)
        {
            // Returns immediately for a page with no cards, such as when the list is empty.
            if (!_pageIndexToCardIdListMap.ContainsKey(pageIndex)) yield break;

            var cardIdList = _pageIndexToCardIdListMap[pageIndex];
            // Drops the previous page's container entries so that add and remove calls cannot
            // update containers now showing other cards.
            _cardIdToContainerMap.Clear();

            // Waits one frame before drawing the first container.
            yield return null;
            for (int i = 0; i < cardIdList.Count; i++)
            {
                var cardId = cardIdList[i];
                var container = _deckCardContainerList[i];

                // Reads the shared record, so counts changed through add or remove while this page
                // was away are shown.
                var containerArg = _cardIdToArgMap[cardId];
                var isValidDeckGuardianId = containerArg.CardInfo.IsValidDeckGuardianId(_deckGuardianId);
                // The editable setup enables flicking; the display mode is passed only in the
                // read-only setup.
                if (_isEditable)
                {
                    container.InitializeEditableDetail(containerArg.CardInfo,
                                                       containerArg.CardNumInDeck,
                                                       containerArg.CardStatusNumInDeck,
                                                       containerArg.NumInPossession,
                                                       isValidDeckGuardianId,
                                                       _OnCardPositiveFlicked,
                                                       _OnCardNegativeFlicked,
                                                       _OnDeckCardClicked);
                }
                else
                {
                    container.InitializeDetail(containerArg.CardInfo,
                                               containerArg.CardNumInDeck,
                                               containerArg.CardStatusNumInDeck,
                                               containerArg.NumInPossession,
                                               isValidDeckGuardianId,
                                               _OnDeckCardClicked,
                                               _displayMode);
                }

                // スクロールを初期化する
                if (!_initializedContainerMap.ContainsKey(container))
                {
                    _RestrictScrollDirection(container);
                    _initializedContainerMap.Add(container, true);
                }

                // Later add/remove calls reach this container through the card id; the entries are
                // cleared when a page is drawn, so only the current page's cards are mapped.
                _cardIdToContainerMap[containerArg.CardId] = container;
                // Flips the freshly set-up card face up; the yield below spaces the cards one
                // frame apart.
                container.PlayAnimation(DeckCard.DeckCardAnimationTrigger.BackToFront);

                yield return null;
            }
        }

        /// <summary>ページごとのカード一覧を初期化する</summary>
        private void _InitializePageIndexToArgListMap(List<CardInfo> cardInfoList, UserDeck userDeck, UserCardPossession userCardPossession)
        {
            // Sorts by cost ascending, then alliance, then card type, then rarity descending, then
            // card id. The id tie-break makes the order repeatable when ids are distinct.
            var argList = cardInfoList
                .OrderBy(cardInfo => cardInfo.Cost)
                .ThenBy(cardInfo => cardInfo.AllianceId)
                .ThenBy(cardInfo => (int)cardInfo.CardType)
                .ThenByDescending(cardInfo => (int)cardInfo.Rarity)
                .ThenBy(cardInfo => cardInfo.ID)
                .Select(cardInfo => new DeckCardContainerArg(cardInfo,
                    userDeck.GetCardNumByCardId(cardInfo.ID),
                    userDeck.GetCardNumByCardStatusId(cardInfo.CardStatusId),
                    userCardPossession.GetCardNumByCardId(cardInfo.ID)))
                .ToList();

            var pageIndex = 0;
            // Each chunk of up to _chunkSize records becomes one page, numbered in order from 0.
            foreach (var chunk in argList.Chunk(_chunkSize))
            {
                foreach (var arg in chunk)
                {
                    if (!_pageIndexToCardIdListMap.ContainsKey(pageIndex))
                    {
                        _pageIndexToCardIdListMap[pageIndex] = new List<uint>();
                    }

                    _pageIndexToCardIdListMap[pageIndex].Add(arg.CardId);
                    _cardIdToArgMap[arg.CardId] = arg;
                    // Also groups the record by card-status id so that later adds and removes
                    // reach every card sharing it.
                    _AddToCardStatusIdToArgListMap(arg);
                }

                pageIndex++;
            }
        }

        /// <summary>同名ステータスカードが存在しているとdeckの生成をしないので、Mapで管理して1つのcontainerで生成するように</summary>
        private void _AddToCardStatusIdToArgListMap(DeckCardContainerArg arg)
        {
            var cardStatusId = arg.CardInfo.CardStatusId;
            if (!_cardStatusIdToArgListMap.ContainsKey(cardStatusId))
            {
                _cardStatusIdToArgListMap[cardStatusId] = new List<DeckCardContainerArg>();
            }

            _cardStatusIdToArgListMap[cardStatusId].Add(arg);
        }

        /// <summary>カードコンテナのスクロール方向を制限する</summary>
        private void _RestrictScrollDirection(DeckCardContainerBase container)
        {
            // Dragging on a card turns off its button, so the drag is not taken as a click. The
            // start and horizontal motion of the drag go to the pager, so swiping on a card turns
            // pages; the button is turned back on when the drag ends.
            var eventTrigger = container.GetComponent<UIEventTrigger>();
            var gameButton = container.GetComponent<UIGameButton>();
            eventTrigger.onBeginDrag += (eventData) =>
            {
                gameButton.interactable = false;
                _pager.OnBeginDrag(eventData);
            };

            eventTrigger.onHorizontalDrag += (eventData) =>
            {
                _pager.OnDrag(eventData);
            };

            eventTrigger.onEndDrag += (eventData) =>
            {
                gameButton.interactable = true;
            };
        }
    }
}

/*
 * Shows a scrollable list of deck recipe entries, reusing pooled entry objects and animating fades
 * and slides between a list view and a one-entry detail view. Initialize wires the three user-type
 * tabs and can spawn pooled entries ahead of time. Show adds the entries one per frame and then
 * fades the parent in. Reload and Hide fade out first, then move the shown entries back into the
 * pool through _HideAll. A detail click on an entry switches it between its List and Detail
 * states, keeping the scroll position on the way in and working out a clamped return position on
 * the way out. Tab clicks, card clicks and open/close events are passed on to listeners through
 * the public events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Deck.UI.Common;
using Mana.Framework.GameComponent;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.Deck.Recipe;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Recipe
{
    public class DeckRecipeContainer : GameBehaviour
    {
        [SerializeField]
        private float _openSlideDuration = 0.6f;

        /// <summary>
        /// Time inside the open sequence at which onDeckRecipeOpened fires and the entry switches
        /// to Detail; with the defaults (0.4 against a 0.6 slide) this happens while the slide is
        /// still running.
        /// </summary>
        [SerializeField]
        private float _openDeckRecipeDelay = 0.4f;

        [SerializeField]
        private float _closeSlideDuration = 0.6f;

        [Tooltip("デッキ詳細時にずらす親コンテナのオフセット量")]
        [SerializeField]
        private Vector2 _parentLocalPositionDiffForDetail = new Vector2(0f, 100f);

        [SerializeField]
        private GameObject _deckRecipeBaseContainerPrefab;

        [SerializeField]
        private Transform _deckRecipeBaseParentTransform;

        /// <summary>
        /// Faded by Reload and _FadeInParent; this is separate from this object's own CanvasGroup,
        /// which Hide fades.
        /// </summary>
        [SerializeField]
        private CanvasGroup _deckRecipeBaseParentCanvasGroup;

        [SerializeField]
        protected float _fadeInDelay;

        [SerializeField]
        protected float _fadeInDuration = 0.3f;

        [SerializeField]
        protected float _fadeOutDelay;

        [SerializeField]
        protected float _fadeOutDuration = 0.15f;

        [SerializeField]
        private Scrollbar _scrollbar;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private Text _recipeNumText;

        [SerializeField]
        private GameObject _deckRecipeDeckCardContainerPrefab;

        [SerializeField]
        private GameObject _deckRecipeHeaderMaskGameObject;

        [SerializeField]
        private GameObject _deckRecipeFrontNavigation;

        [SerializeField]
        private GameObject _deckRecipeScrollViewContainerGameObject;

        [SerializeField]
        private GameObject _noDeckCardTextContainer;

        [SerializeField]
        private DeckTab _lightUserTab;

        [SerializeField]
        private DeckTab _middleUserTab;

        [SerializeField]
        private DeckTab _heavyUserTab;

        [SerializeField]
        private Text _dustPossessionNumText;

        /// <summary>
        /// Shared instance that every spawned entry receives in its Initialize call.
        /// </summary>
        [SerializeField]
        private DeckRecipeCardContainerList _deckRecipeCardContainerList;

        private VerticalLayoutGroup _verticalLayoutGroup;

        private CanvasGroup _scrollViewCanvasGroup;

        private RectMask2D _scrollRectMask2D;

        private GameObject _scrollbarGameObject;

        private CanvasGroup _canvasGroup;

        private bool _visible;

        private Vector2 _lastScrollPosition = Vector2.zero;

        /// <summary>
        /// Parent position at the end of the open slide; closing snaps back to it before computing
        /// the return slide.
        /// </summary>
        private Vector2 _lastDetailScrollPosition = Vector2.zero;

        private Tweener _fadeInTweener;

        private Tweener _hideTweener;

        private Tweener _reloadTweener;

        /// <summary>
        /// Entries currently shown, in display order; _HideAll empties it into the pool.
        /// </summary>
        private List<DeckRecipeBaseContainer> _deckRecipeBaseList = new List<DeckRecipeBaseContainer>();

        /// <summary>
        /// Pool of idle entries: taken from the front, new spawns are added at the back, and
        /// entries returned by _HideAll go to the front.
        /// </summary>
        protected LinkedList<DeckRecipeBaseContainer> _deckRecipeBaseContainerCacheList = new LinkedList<DeckRecipeBaseContainer>();

        /// <summary>
        /// Assigning a new Show subscription disposes the previous one, so a second Show stops the
        /// coroutines of one still running.
        /// </summary>
        private SerialDisposable _showSubscription = new SerialDisposable();

        /// <summary>
        /// Found once from the parent transform on first use; its top padding and spacing feed the
        /// slide position maths in the detail handler.
        /// </summary>
        protected VerticalLayoutGroup _VerticalLayoutGroup
        {
            get
            {
                if (_verticalLayoutGroup == null)
                {
                    _verticalLayoutGroup = _deckRecipeBaseParentTransform.GetComponent<VerticalLayoutGroup>();
                }

                return _verticalLayoutGroup;
            }
        }

        protected CanvasGroup _ScrollViewCanvasGroup
        {
            get
            {
                if (_scrollViewCanvasGroup == null)
                {
                    _scrollViewCanvasGroup = _deckRecipeScrollViewContainerGameObject.GetComponent<CanvasGroup>();
                }

                return _scrollViewCanvasGroup;
            }
        }

        protected RectMask2D _ScrollRectMask2D
        {
            get
            {
                if (_scrollRectMask2D == null)
                {
                    _scrollRectMask2D = _scrollRect.GetComponent<RectMask2D>();
                }

                return _scrollRectMask2D;
            }
        }

        protected GameObject _ScrollbarGameObject
        {
            get
            {
                if (_scrollbarGameObject == null)
                {
                    _scrollbarGameObject = _scrollbar.gameObject;
                }

                return _scrollbarGameObject;
            }
        }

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

        /// <summary>
        /// Drives alpha (0 or 1) and raycast blocking on this object's CanvasGroup; with no
        /// CanvasGroup present, only the flag changes.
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

        public event Action<DeckRecipeBaseContainer> onDeckRecipeOpened = delegate {};

        public event Action<DeckRecipeBaseContainer> onDeckRecipeClosed = delegate {};

        public event Action<CardInfo> onDeckRecipeCardClicked = delegate {};

        public event Action<UserType> onTabClick = delegate {};

        /// <summary>
        /// Each call adds another handler to each tab, so call it once; for example, cacheSize 3
        /// spawns three hidden entries into the pool.
        /// </summary>
        public void Initialize(int cacheSize = 0)
        {
            _lightUserTab.onTabClick += () => { _OnTabClick(UserType.Light); };
            _middleUserTab.onTabClick += () => { _OnTabClick(UserType.Middle); };
            _heavyUserTab.onTabClick += () => { _OnTabClick(UserType.Heavy); };

            // Ties the show subscription to this object's lifetime, so destroying the object
            // disposes any show still running.
            _showSubscription.AddTo(this);

            _deckRecipeCardContainerList.Initialize();

            for (int i = 0; i < cacheSize; i++)
            {
                _CacheDeckRecipeBaseContainer(true);
            }
        }

        public void UpdateDustPossessionNum(int dustPossessionNum)
        {
            _dustPossessionNumText.text = dustPossessionNum.ToString();
        }

        public void Reload(List<DeckRecipe> deckRecipeList, UserCardPossession userCardPossession, int dustPossessionNum, UserType userType)
        {
            _scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
            _ScrollbarGameObject.SetActive(false);

            // Fades only the parent group; on completion the shown entries return to the pool and
            // Show rebuilds the list without an end callback.
            _reloadTweener = _deckRecipeBaseParentCanvasGroup.DOFade(0.0f, _fadeOutDuration).SetDelay(_fadeOutDelay).OnComplete(() =>
            {
                _HideAll();
                Show(deckRecipeList, userCardPossession, dustPossessionNum, userType);
            });
        }

        /// <summary>
        /// onAnimationEnd runs only after every entry has been added and the parent fade-in has
        /// completed.
        /// </summary>
        public void Show(List<DeckRecipe> deckRecipeList, UserCardPossession userCardPossession, int dustPossessionNum, UserType userType, Action onAnimationEnd = null)
        {
            _showSubscription.Disposable = _Show(deckRecipeList, userCardPossession, dustPossessionNum, userType).Subscribe(_ =>
            {
                if (onAnimationEnd != null)
                {
                    onAnimationEnd();
                }
            });
        }

        /// <summary>
        /// The setup steps below run at once when Show calls this; only the entry adding and the
        /// fade-in wait for the subscription.
        /// </summary>
        private IObservable<Unit> _Show(List<DeckRecipe> deckRecipeList, UserCardPossession userCardPossession, int dustPossessionNum, UserType userType)
        {
            UpdateDustPossessionNum(dustPossessionNum);

            _recipeNumText.text = deckRecipeList.Count.ToString();
            _UpdateUserTab(userType);

            // An empty list still runs the rest of the sequence, so the fade-in and callback
            // happen with only the no-deck text shown.
            _noDeckCardTextContainer.SetActive(deckRecipeList.Count == 0);

            _scrollRect.enabled = true;

            // A vertical scrollbar value of 1 puts the view at the top of the list.
            _scrollbar.value = 1;

            _deckRecipeFrontNavigation.SetActive(true);
            _deckRecipeHeaderMaskGameObject.SetActive(true);

            Visible = true;

            // SelectMany starts the fade coroutine only after the adding coroutine has finished.
            return Observable.FromCoroutine(() => _AddDeckRecipeBaseContainerList(deckRecipeList, userCardPossession))
                .SelectMany(_ =>
                    Observable.FromCoroutine(_FadeInParent)
                );
        }

        private IEnumerator _FadeInParent()
        {
            var done = false;
            _scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
            // The coroutine ends only when this tween's OnComplete sets done.
            _fadeInTweener = _deckRecipeBaseParentCanvasGroup.DOFade(1.0f, _fadeInDuration).SetDelay(_fadeInDelay).OnComplete(() => { done = true; });
            while (!done)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Fades this object's own CanvasGroup rather than the parent group, then pools the
        /// entries, clears Visible and calls callback.
        /// </summary>
        public void Hide(Action callback = null)
        {
            _scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
            _ScrollbarGameObject.SetActive(false);

            _hideTweener = _CachedCanvasGroup.DOFade(0.0f, _fadeOutDuration).SetDelay(_fadeOutDelay).OnComplete(() =>
            {
                _HideAll();
                Visible = false;

                if (callback != null)
                {
                    callback();
                }
            });
        }

        private void _HideAll()
        {
            // Walking backwards with AddFirst keeps the order: shown [A, B, C] becomes pool front
            // A, B, C, so the next Show reuses them in the same order.
            for (int i = _deckRecipeBaseList.Count - 1; i >= 0; i--)
            {
                _deckRecipeBaseList[i].HideImmediately();
                // Keeps pooled entries out of the layout; _AddDeckRecipeBaseContainerList sets
                // this back to false when an entry is reused.
                _deckRecipeBaseList[i].IgnoreLayoutGroup(true);
                _deckRecipeBaseContainerCacheList.AddFirst(_deckRecipeBaseList[i]);
            }

            _deckRecipeBaseList.Clear();
        }

        public IList<DeckRecipeBaseContainer> GetCurrentAllDeckReicpeBaseContainer()
        {
            // A live read-only view, so later Show or Hide calls change what callers see.
            return _deckRecipeBaseList.AsReadOnly();
        }

        public DeckRecipeBaseContainer GetDeckRecipeBaseContainer(uint recipeId)
        {
            // Returns the first shown entry whose recipe model ID matches, or null when none does.
            return _deckRecipeBaseList.FirstOrDefault((DeckRecipeBaseContainer deckRecipeBaseContainer) => deckRecipeBaseContainer.DeckRecipe.DeckRecipeModel.ID == recipeId);
        }

        public void InvokeDeckRecipeDetailClicked(DeckRecipeBaseContainer deckRecipeBaseContainer)
        {
            // Lets outside code trigger the same List/Detail toggle as a detail click on the
            // entry.
            _OnDeckRecipeDetailClicked(deckRecipeBaseContainer);
        }

        // NOTE: 一度に表示させられる量が増えた時などに表示クリッピング問題が生じるため描画待ちを置いています。
        protected virtual IEnumerator _AddDeckRecipeBaseContainerList(List<DeckRecipe> deckRecipeList, UserCardPossession userCardPossession)
        {
            for (int i = 0; i < deckRecipeList.Count; i++)
            {
                var container = _AddDeckRecipeBaseContainer(deckRecipeList[i], userCardPossession);
                container.Transit(Recipe.DeckRecipeBaseContainer.DeckState.List);
                container.IgnoreLayoutGroup(false);
                container.Show();

                // Waits one frame after each entry, so N recipes take N frames before the fade-in
                // starts.
                yield return null;
            }
        }

        /// <summary>
        /// Takes an entry from the pool, fills it and appends it to the shown list; showing and
        /// layout are left to the caller.
        /// </summary>
        protected virtual Recipe.DeckRecipeBaseContainer _AddDeckRecipeBaseContainer(DeckRecipe deckRecipe, UserCardPossession userCardPossession)
        {
            var deckRecipeBaseContainer = _CreateOrGetDeckRecipeBaseContainer();
            deckRecipeBaseContainer.SetData(deckRecipe, userCardPossession);

            _deckRecipeBaseList.Add(deckRecipeBaseContainer);

            return deckRecipeBaseContainer;
        }

        protected virtual Recipe.DeckRecipeBaseContainer _CreateOrGetDeckRecipeBaseContainer()
        {
            // Spawns one entry when the pool is empty, so there is always a first node to take.
            if (_deckRecipeBaseContainerCacheList.Count == 0)
            {
                _CacheDeckRecipeBaseContainer();
            }

            var container = _deckRecipeBaseContainerCacheList.First.Value;
            _deckRecipeBaseContainerCacheList.RemoveFirst();
            container.InitializeState();
            container.Transit(DeckRecipeBaseContainer.DeckState.List);

            return container;
        }

        /// <summary>
        /// Entry click handlers are attached here once, at spawn, and stay attached while the entry
        /// moves between the pool and the shown list.
        /// </summary>
        private void _CacheDeckRecipeBaseContainer(bool invisible = false)
        {
            var deckRecipeBaseContainer = CommonUITools.SpawnPrefab<Recipe.DeckRecipeBaseContainer>(_deckRecipeBaseContainerPrefab, _deckRecipeBaseParentTransform);
            deckRecipeBaseContainer.onDeckRecipeDetailClicked += _OnDeckRecipeDetailClicked;
            deckRecipeBaseContainer.onDeckRecpeCardClicked += _OnDeckRecipeCardClicked;
            deckRecipeBaseContainer.Initialize(_deckRecipeCardContainerList);
            if (invisible)
            {
                deckRecipeBaseContainer.Visible = false;
            }

            _deckRecipeBaseContainerCacheList.AddLast(deckRecipeBaseContainer);
        }

        protected virtual void _HideOthers(DeckRecipeBaseContainer targetContainer)
        {
            // ToList makes a snapshot before setting Visible; the selected entry keeps its current
            // visibility.
            _deckRecipeBaseList.Where((DeckRecipeBaseContainer deckBaseContainer) => deckBaseContainer != targetContainer).ToList().ForEach((DeckRecipeBaseContainer deckBaseContainer) =>
            {
                deckBaseContainer.Visible = false;
            });
        }

        protected virtual void _ShowAll()
        {
            _deckRecipeBaseList.ForEach((DeckRecipeBaseContainer deckRecipeBaseContainer) => deckRecipeBaseContainer.Show());
        }

        /// <summary>
        /// Sets only the tab matching userType; any other value changes no tab before the three
        /// views are refreshed.
        /// </summary>
        private void _UpdateUserTab(UserType userType)
        {
            switch (userType)
            {
                case UserType.Light:
                    _lightUserTab.IsOn = true;
                    break;
                case UserType.Middle:
                    _middleUserTab.IsOn = true;
                    break;
                case UserType.Heavy:
                    _heavyUserTab.IsOn = true;
                    break;
            }

            _UpdateUserTab();
        }

        private void _UpdateUserTab()
        {
            _lightUserTab.UpdateView();
            _middleUserTab.UpdateView();
            _heavyUserTab.UpdateView();
        }

        private void _OnTabClick(UserType userType)
        {
            onTabClick(userType);
        }

        private void _OnDeckRecipeCardClicked(CardInfo cardInfo)
        {
            onDeckRecipeCardClicked(cardInfo);
        }

        /// <summary>
        /// Acts on the entry's current state: List opens detail, Detail closes it, and any other
        /// state throws.
        /// </summary>
        private void _OnDeckRecipeDetailClicked(DeckRecipeBaseContainer selectedDeckRecipeBaseContainer)
        {
            var deckState = selectedDeckRecipeBaseContainer.CurrentState;
            var deckBaseParentRectTransform = _deckRecipeBaseParentTransform as RectTransform;
            // The parent's own parent gives the visible height used when clamping the return
            // position.
            var contentRectTransform = _deckRecipeBaseParentTransform.parent as RectTransform;
            var containerRectTransform = selectedDeckRecipeBaseContainer.transform as RectTransform;

            switch (deckState)
            {
                case DeckRecipeBaseContainer.DeckState.List:
                    // Target y is -(entry y) - top padding; for an entry at y -500 with padding
                    // 20, that is 480, before the offset is added.
                    _lastScrollPosition = deckBaseParentRectTransform.anchoredPosition;
                    _deckRecipeFrontNavigation.SetActive(false);
                    _scrollRect.enabled = false;
                    _ScrollbarGameObject.SetActive(false);
                    _deckRecipeHeaderMaskGameObject.SetActive(false);

                    _HideOthers(selectedDeckRecipeBaseContainer);

                    var sequence = DOTween.Sequence();

                    sequence
                        .Append(deckBaseParentRectTransform.DOAnchorPos(new Vector2(0f, -containerRectTransform.anchoredPosition.y - _VerticalLayoutGroup.padding.top) + _parentLocalPositionDiffForDetail, _openSlideDuration)
                            .SetEase(Ease.InOutSine)
                            .OnComplete(() =>
                            {
                                _lastDetailScrollPosition = deckBaseParentRectTransform.anchoredPosition;
                                // Touch guard entries are cleared only when the open slide has
                                // finished.
                                GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
                            }));

                    // Runs at a fixed time within the sequence, separate from the slide's own
                    // completion.
                    sequence.InsertCallback(_openDeckRecipeDelay, () =>
                    {
                        onDeckRecipeOpened(selectedDeckRecipeBaseContainer);
                        selectedDeckRecipeBaseContainer.Transit(DeckRecipeBaseContainer.DeckState.Detail);
                    });
                    break;
                case DeckRecipeBaseContainer.DeckState.Detail:
                    _deckRecipeFrontNavigation.SetActive(true);
                    _deckRecipeHeaderMaskGameObject.SetActive(true);

                    _ShowAll();
                    _UpdateUserTab();

                    // Restores the position reached at the end of the open slide, so the return
                    // slide starts from a known place.
                    deckBaseParentRectTransform.anchoredPosition = _lastDetailScrollPosition;

                    // Largest scroll offset: parent height minus top padding minus visible height;
                    // for example, 2000 - 20 - 600 gives 1380, and a result of 0 or less means the
                    // list fits and returns to 0.
                    var offsetTop = deckBaseParentRectTransform.sizeDelta.y - _VerticalLayoutGroup.padding.top - contentRectTransform.rect.height;
                    var listTopPosition = 0f;
                    if (offsetTop > 0)
                    {
                        var containerIndex = _deckRecipeBaseList.FindIndex((DeckRecipeBaseContainer deckBaseContainer) => deckBaseContainer == selectedDeckRecipeBaseContainer);
                        // Uses the entry's initial minimum height, so rows count at their
                        // collapsed size; at index 5 with height 200 and spacing 10 this gives
                        // 1050, and at index 8 it gives 1680, which is clamped to 1380.
                        listTopPosition = (selectedDeckRecipeBaseContainer.InitialMinHeight + _VerticalLayoutGroup.spacing) * containerIndex;
                        if (listTopPosition > offsetTop)
                        {
                            listTopPosition = offsetTop;
                        }
                    }

                    var listTopAnchoredPosition = new Vector2(deckBaseParentRectTransform.anchoredPosition.x, listTopPosition);

                    // HideCompleted only notifies listeners; any other callback type starts the
                    // slide back, and scrolling and the scrollbar come back only after that slide
                    // completes.
                    selectedDeckRecipeBaseContainer.Transit(DeckRecipeBaseContainer.DeckState.List, (DeckRecipeBaseContainer.CallbackType callbackType) =>
                    {
                        if (callbackType == DeckRecipeBaseContainer.CallbackType.HideCompleted)
                        {
                            onDeckRecipeClosed(selectedDeckRecipeBaseContainer);
                        }
                        else
                        {
                            deckBaseParentRectTransform.DOAnchorPos(listTopAnchoredPosition, _closeSlideDuration)
                                .OnComplete(() =>
                                {
                                    GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
                                    _scrollRect.enabled = true;
                                    _ScrollbarGameObject.SetActive(true);
                                });
                        }
                    });
                    break;
                default:
                    throw new NotImplementedException("未定義のDeckStateです: " + deckState);
            }
        }
    }
}

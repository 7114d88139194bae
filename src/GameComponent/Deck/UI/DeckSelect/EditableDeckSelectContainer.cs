/*
 * Adds deck-editing behaviour to the deck select list. A "new deck" entry is spawned on first use,
 * kept as the last sibling, and shown only while the deck count is below MAX_DECK_NUM. A deck
 * count display is refreshed on every add and delete. To enter editing, the list parent is
 * animated so the chosen deck reaches the top, and only then is the deck switched to the Edit
 * state. Detail clicks are routed by the deck's current state, and edited or canceled animations
 * run after a short timer held in one SerialDisposable.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using DG.Tweening;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Model.Card;
using Model = Mana.Model;

namespace Mana.GameComponent.Deck.UI.DeckSelect
{
    public class EditableDeckSelectContainer : DeckSelectContainer
    {
        [SerializeField]
        private GameObject _deckNewContainerPrefab;

        [SerializeField]
        private DeckFrontNavigation _deckFrontNavigation;

        // デッキ編成時にずらす相対的位置
        [SerializeField, Tooltip("デッキ編成時にずらす親コンテナの移動量")]
        private Vector2 _parentLocalPositionDiffForEdit = new Vector2(0f, 110f);

        // ずらすアニメーションの時間
        [SerializeField, Tooltip("デッキ編成時にずらす親コンテナの移動時間")]
        private float _moveToEditPositionDuration = 0.15f;

        [SerializeField]
        private float _transitFromListToEditDuration = 0.3f;

        /// <summary>
        /// This has no initializer, so it stays 0 unless set in the inspector, and the new-deck
        /// move then takes no time.
        /// </summary>
        [SerializeField]
        private float _transitNewDeckEditDuration;

        [SerializeField]
        private float _scrollToLastPositionDuration = 0.5f;

        [SerializeField]
        private float _nonMovingEditedAnimationDuration = 0.2f;

        private DeckNewContainer _deckNewContainer;

        private Model.Deck.UserCardPossession _userCardPossession;

        /// <summary>
        /// Assigning a new Disposable disposes the previous one. So at most one delayed edited or
        /// canceled animation is pending, and the newest request replaces the older one.
        /// </summary>
        private SerialDisposable _deckEditedSubscription = new SerialDisposable();

        /// <summary>
        /// These overriding events keep no-op defaults. Initialize forwards the base class events
        /// into them.
        /// </summary>
        public override event Action<DeckBaseContainer> onDeckDetailClickedBegin = (a) => { };
        public override event Action<DeckBaseContainer> onDeckDetailClickedEnd = (a) => { };

        public override event Action<DeckBaseContainer> onGuardianClicked = (a) => { };
        public override event Action<DeckBaseContainer> onResetClicked = (a) => { };
        public override event Action<DeckBaseContainer> onRenameClicked = (a) => { };

        public override event Action<CardInfo> onDeckCardPositiveFlicked = (a) => { };
        public override event Action<CardInfo> onDeckCardNegativeFlicked = (a) => { };

        public event Action onNewDeckClicked = () => { };

        /// <summary>
        /// The setter pushes the new possession to every container that already exists. Containers
        /// created later receive it through SetData in _CreateDeckBaseContainer.
        /// </summary>
        public Model.Deck.UserCardPossession UserCardPossession
        {
            get { return _userCardPossession; }
            set
            {
                _userCardPossession = value;
                _deckBaseList.ForEach(deckBaseContainer =>
                {
                    deckBaseContainer.UserCardPossession = value;
                });
            }
        }

        /// <summary>
        /// The first access spawns the entry under the deck parent, hides it, and subscribes its
        /// click once. Later accesses return the same instance.
        /// </summary>
        private DeckNewContainer _DeckNewContainer
        {
            get
            {
                if (_deckNewContainer == null)
                {
                    _deckNewContainer = CommonUITools.SpawnPrefab<DeckNewContainer>(_deckNewContainerPrefab, _deckBaseParentTransform);
                    _deckNewContainer.CachedGameObject.SetActive(false);
                    _deckNewContainer.onClicked += _OnNewDeckClicked;
                }
                return _deckNewContainer;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            _InitializeView();

            // Because these events are overridden, outside subscribers attach to this class's
            // handlers. Without these forwarders, they would not hear events raised by the base.
            // Calling Initialize again would add a second forwarder, and each event would be
            // raised twice.
            base.onDeckDetailClickedBegin += a => onDeckDetailClickedBegin(a);
            base.onDeckDetailClickedEnd += a => onDeckDetailClickedEnd(a);
            base.onGuardianClicked += a => onGuardianClicked(a);
            base.onResetClicked += a => onResetClicked(a);
            base.onRenameClicked += a => onRenameClicked(a);

            base.onDeckCardPositiveFlicked += a => onDeckCardPositiveFlicked(a);
            base.onDeckCardNegativeFlicked += a => onDeckCardNegativeFlicked(a);
        }

        public void OnDestroy()
        {
            _deckEditedSubscription.Dispose();
        }

        /// <summary>
        /// Returns the tween so the caller can chain or wait on it. For example, a parent at (0,
        /// -200) with the default offset (0, 110) moves to (0, -90) over 0.15 seconds.
        /// </summary>
        public Tween MoveParentLocalPositionForEdit()
        {
            var currentPosition = (Vector2)_deckBaseParentTransform.localPosition;
            var movedPosition = new Vector2(
                currentPosition.x + _parentLocalPositionDiffForEdit.x, 
                currentPosition.y + _parentLocalPositionDiffForEdit.y
            );

            return _deckBaseParentTransform.DOLocalMove(movedPosition, _moveToEditPositionDuration)
                                        .SetEase(Ease.InOutSine);
        }

        // 新しいデッキを作成した直後にリスト上部へ動かし、編成状態に遷移する
        public void TransitNewDeckEdit(DeckBaseContainer deckBaseContainer, Action onAnimationEnd = null)
        {
            // A null callback is replaced with a no-op, so the Edit transition can always invoke
            // it.
            onAnimationEnd = onAnimationEnd ?? (() => { }); //アニメーション終了コールバックの初期値

            _HideOthers(deckBaseContainer);

            var parentRectTransform = (RectTransform)_deckBaseParentTransform;

            // The scroll position is saved in the shared _lastScrollPosition field before the
            // parent moves.
            _lastScrollPosition = parentRectTransform.anchoredPosition;

            _deckFrontNavigation.CachedGameObject.SetActive(false);

            _noDeckExplainContainer.SetActive(false);

            _scrollBar.gameObject.SetActive(false);

            _scrollRect.enabled = false;
            _SetScrollColliderEnabled(false); // 上記を無効にしても、ボタンが見えなくなるだけでButtons自体は押せちゃうため

            // 新しいデッキ以外で最後尾にあるデッキの位置を基準にアンカー座標を揃える
            var nextDeckContainer = _deckBaseList.LastOrDefault(a => a.GetDeck().ID != deckBaseContainer.GetDeck().ID);
            Vector2 anchorDiff = Vector2.zero;
            // With no other deck (the first deck created), anchorDiff stays zero and only the two
            // offsets are applied.
            if (nextDeckContainer != null)
            {
                // This gives the y just below the last other deck. For example, anchored y -500,
                // top padding 20, spacing 10 and minHeight 200 give 500 - 20 + 10 + 200 = 690.
                var lastDeckTop = -nextDeckContainer.CachedRectTransform.anchoredPosition.y - _VerticalLayoutGroup.padding.top + _VerticalLayoutGroup.spacing + nextDeckContainer.LayoutElement.minHeight;
                anchorDiff = new Vector2(0f, lastDeckTop);
            }
            anchorDiff = anchorDiff + _parentLocalPositionDiffForDetail + _parentLocalPositionDiffForEdit;
            
            // The deck enters Edit only in OnComplete, after the parent move finishes.
            var sequence = DOTween.Sequence();
            sequence.Append(parentRectTransform
                            .DOAnchorPos(anchorDiff, _transitNewDeckEditDuration)
                            .SetEase(Ease.InOutSine))
                    .OnComplete(() => { deckBaseContainer.Transit(DeckBaseContainer.DeckState.Edit, onAnimationEnd); });
        }

        public void TransitFromListToEdit(DeckBaseContainer deckBaseContainer, Action onAnimationEnd = null)
        {
            onAnimationEnd = onAnimationEnd ?? (() => { });

            _HideOthers(deckBaseContainer);

            var parentRectTransform = (RectTransform)_deckBaseParentTransform;
            var targetRectTransform = (RectTransform)deckBaseContainer.transform;

            _lastScrollPosition = parentRectTransform.anchoredPosition;

            //スクロール位置の上にもっていくObjがあると邪魔なので非表示
            _deckFrontNavigation.CachedGameObject.SetActive(false);
            _noDeckExplainContainer.SetActive(false);

            _scrollBar.gameObject.SetActive(false);

            _scrollRect.enabled = false;
            _SetScrollColliderEnabled(false); // 上記を無効にしても、ボタンが見えなくなるだけでButtons自体は押せちゃうため    

            // This places the target deck at the top of the list. For example, a deck at anchored
            // y -300 with top padding 20 gives y 280 before the detail and edit offsets are added.
            var newParentPosition =
                new Vector2(0f, -targetRectTransform.anchoredPosition.y - _VerticalLayoutGroup.padding.top)
                + _parentLocalPositionDiffForDetail
                + _parentLocalPositionDiffForEdit;

            var sequence = DOTween.Sequence();
            sequence.Append(parentRectTransform
                            .DOAnchorPos(newParentPosition, _transitFromListToEditDuration)
                            .SetEase(Ease.InOutSine));
            // The callback is inserted at the move's end time, so the Edit transition starts as
            // the parent arrives. onAnimationEnd runs only after the deck's own transition
            // completes.
            sequence.InsertCallback(_transitFromListToEditDuration,
                            () =>
                            {
                                deckBaseContainer.Transit(DeckBaseContainer.DeckState.Edit, () =>
                                {
                                    onAnimationEnd();
                                });
                            });
        }

        /// <summary>
        /// Exposes the state-based routing in the _OnDeckDetailClicked override to outside callers.
        /// </summary>
        public void InvokeOnDeckDetailClicked(DeckBaseContainer deckBaseContainer)
        {
            _OnDeckDetailClicked(deckBaseContainer);
        }

        public void PlayEditedAnimation(uint userDeckId)
        {
            var deckIndex = _deckBaseList.FindIndex(deckBaseContainer => deckBaseContainer.GetDeck().ID == userDeckId);                         
            
            // A user deck id of 0 plays nothing, even though the index has already been looked up.
            if(userDeckId == 0)
            {
                return;
            }
            
            if (deckIndex == -1)
            {
                return;
            }

            // The animation is delayed by _nonMovingEditedAnimationDuration (0.2 s by default).
            // Assigning it cancels any pending edited or canceled timer.
            _deckEditedSubscription.Disposable =
                Observable.Timer(TimeSpan.FromSeconds(_nonMovingEditedAnimationDuration))
                                                .Subscribe(_ =>
                                                {
                                                    _deckBaseList[deckIndex].PlayDeckChangedAnimation();
                                                });
        }

        public void PlayEditCanceledAnimation(uint userDeckId)
        {
            // Unlike PlayEditedAnimation, there is no check for id 0 here; only a deck that is not
            // found returns early.
            var deckIndex = _deckBaseList.FindIndex(deckBaseContainer => deckBaseContainer.GetDeck().ID == userDeckId);

            if (deckIndex == -1)
            {
                return;
            }

            _deckEditedSubscription.Disposable =
                Observable.Timer(TimeSpan.FromSeconds(_nonMovingEditedAnimationDuration))
                                                .Subscribe(_ =>
                                                {
                                                    _deckBaseList[deckIndex].PlayDeckCanceledAnimation();
                                                });
        }

        public override void DeleteDeckBaseContainer(DeckBaseContainer deckBaseContainer)
        {
            base.DeleteDeckBaseContainer(deckBaseContainer);
            // The count text and the new-deck entry's visibility are both recomputed after
            // deletion. For example, deleting one deck when at MAX_DECK_NUM shows the entry again.
            _deckFrontNavigation.UpdateDeckNumText(_deckBaseList.Count);
            _DeckNewContainer.CachedGameObject.SetActive(_deckBaseList.Count < Model.Config.MAX_DECK_NUM);
        }

        public override DeckBaseContainer AddDeckBaseContainer(Model.Deck.UserDeck userDeck)
        {
            var deckBaseContainer = base.AddDeckBaseContainer(userDeck);
            // The new-deck entry is moved to the end after each added deck, but its visibility is
            // not changed here.
            _DeckNewContainer.CachedTransform.SetAsLastSibling();
            _deckFrontNavigation.UpdateDeckNumText(_deckBaseList.Count);
            return deckBaseContainer;
        }

        // デッキ数が上限未満なら新規デッキ作成ボタンを表示してリストの最後尾に置く
        protected override void _AddDeckBaseContainerList(System.Collections.Generic.List<Model.Deck.UserDeck> userDeckList)
        {
            base._AddDeckBaseContainerList(userDeckList);
            // The count comes from the list passed in, not from _deckBaseList.
            _deckFrontNavigation.UpdateDeckNumText(userDeckList.Count);
            if (userDeckList.Count < Model.Config.MAX_DECK_NUM)
            {
                _DeckNewContainer.CachedGameObject.SetActive(true);
                _DeckNewContainer.CachedTransform.SetAsLastSibling();
            }
        }

        protected override DeckBaseContainer _CreateDeckBaseContainer(Model.Deck.UserDeck userDeck)
        {
            var deckBaseContainer = _GetOrCreateDeckBaseContainer();
            // Every container created here is in Editable mode and receives the current
            // possession.
            deckBaseContainer.SetData(userDeck, DeckBaseContainer.EditMode.Editable, UserCardPossession);
            return deckBaseContainer;
        }

        protected override void _HideOthers(DeckBaseContainer targetContainer)
        {
            // The new-deck entry is hidden before the base hides the other decks, so it does not
            // stay visible during a single-deck transition.
            _DeckNewContainer.CachedGameObject.SetActive(false);
            base._HideOthers(targetContainer);
        }

        protected override void _VisibleAll()
        {
            // The entry comes back only while the deck count is below MAX_DECK_NUM, matching the
            // rule in DeleteDeckBaseContainer.
            _DeckNewContainer.CachedGameObject.SetActive(_deckBaseList.Count < Model.Config.MAX_DECK_NUM);
            base._VisibleAll();
        }

        protected override void _OnDeckDetailClicked(DeckBaseContainer selectedDeckBaseContainer)
        {
            var currentState = selectedDeckBaseContainer.CurrentState;

            switch (currentState)
            {
                // Leaving the List state hides the front navigation, and leaving Detail shows it
                // again; the base handles the rest.
                case DeckBaseContainer.DeckState.List:
                    _deckFrontNavigation.CachedGameObject.SetActive(false);
                    base._OnDeckDetailClicked(selectedDeckBaseContainer);
                    break;
                case DeckBaseContainer.DeckState.Detail:
                    _deckFrontNavigation.CachedGameObject.SetActive(true);
                    base._OnDeckDetailClicked(selectedDeckBaseContainer);
                    break;
                // Edit and EditableDetail toggle into each other. The begin event fires first,
                // then end, and the touch guard is cleared only after the transition completes.
                case DeckBaseContainer.DeckState.Edit:
                    onDeckDetailClickedBegin(selectedDeckBaseContainer);
                    selectedDeckBaseContainer.Transit(DeckBaseContainer.DeckState.EditableDetail, () =>
                    {
                        onDeckDetailClickedEnd(selectedDeckBaseContainer);
                        GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
                    });
                    break;
                case DeckBaseContainer.DeckState.EditableDetail:
                    onDeckDetailClickedBegin(selectedDeckBaseContainer);
                    selectedDeckBaseContainer.Transit(DeckBaseContainer.DeckState.Edit, () =>
                    {
                        onDeckDetailClickedEnd(selectedDeckBaseContainer);
                        GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
                    });
                    break;
                default:
                    // Any state without a case throws, so each new DeckState value needs a branch
                    // here.
                    throw new NotImplementedException("未定義のDeckStateです: " + currentState);
            }
        }

        protected override void _TransitToList(DeckBaseContainer selectedDeckBaseContainer, Action onTransitionEnd)
        {
            // The caller's callback is wrapped so that the front navigation is visible again
            // before onTransitionEnd runs.
            base._TransitToList(selectedDeckBaseContainer, () =>
            {
                _deckFrontNavigation.CachedGameObject.SetActive(true);
                onTransitionEnd();
            });
        }

        /// <summary>
        /// This turns the scroll view, its colliders, the scroll bar and the navigation back on and
        /// hides the no-deck explanation, which are the same elements the transit methods switch
        /// off.
        /// </summary>
        private void _InitializeView()
        {
            _scrollRect.gameObject.SetActive(true);
            _SetScrollColliderEnabled(true);
            _scrollRect.enabled = true;
            _scrollBar.gameObject.SetActive(true);
            _noDeckExplainContainer.SetActive(false);
            _deckFrontNavigation.CachedGameObject.SetActive(true);
        }

        private void _OnNewDeckClicked()
        {
            onNewDeckClicked();
        }
    }
}

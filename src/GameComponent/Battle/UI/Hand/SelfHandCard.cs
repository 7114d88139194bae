/*
 * Drives the local player's hand card through press, drag, drop and the draw, summon, return and
 * choice animations. A press lifts the card, and dragging upward past a threshold switches it into
 * moving mode, where it follows the pointer and reports target candidates. A release then either
 * hands the card to onDropped or tweens it back to its slot. Reposition stores the slot, raised
 * and lowered positions that the return and focus tweens aim at; until it runs, all three are the
 * zero vector. The back key, turn end, game over and app pause all go through one cancel path that
 * returns the card without trying a drop.
 */
using System;
using DG.Tweening;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Library;
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Battle.UI.Hand
{
    public class SelfHandCard : HandCard
    {
        [TooltipAttribute("手札を選択したときに上に飛び出すアニメーション時間")]
        [SerializeField]
        private float _selectUpDuration = 0.3f;

        [TooltipAttribute("手札移動をキャンセルした際に元の手札位置に戻るアニメーション時間")]
        [SerializeField]
        private float _backToGridDuration = 0.35f;

        [SerializeField]
        [TooltipAttribute("手札が使用可能時に上に飛び出すアニメーション時間")]
        private float _activeUpDuration = 0.1f;

        [SerializeField]
        [TooltipAttribute("手札表示後、手元に入るまでのアニメーション時間")]
        private float _drawMoveDuration = 0.15f;

        [SerializeField]
        [TooltipAttribute("デッキ外からカードを手札に加えるときの移動時間")]
        private float _externalCardMovingDuration = 0.2f;

        [SerializeField]
        private GameObject _spellBallPrefab;

        [SerializeField]
        private GameObject _highLightContainerPrefab;

        [SerializeField]
        private Transform _spellBallContainerTransform;

        /// <summary>
        /// Y offset added to the slot to form the raised position of a usable card; for example,
        /// slot y 0 gives y 40.
        /// </summary>
        public float ActiveCardDistance = 40f;

        /// <summary>
        /// Offset for the lowered position of a draggable but unusable card; with slot y 0 the card
        /// rests at y -40.
        /// </summary>
        public float InactiveCardDistance = -40f;

        /// <summary>
        /// Lift on selection, measured from the slot rather than from the current raised or lowered
        /// position.
        /// </summary>
        public float SelectCardDistance = 100f;

        /// <summary>
        /// Upward screen distance that a drag must exceed before moving mode starts; sideways or
        /// downward drags never count.
        /// </summary>
        public float MovableThresholdY = 30f;

        public float SummonOffsetY = 0.174f;

        [Header("Choice")]
        [TooltipAttribute("選択モードの手札浮遊動作のEasingType")]
        [SerializeField]
        [Space(15)]
        private Ease _choiceModeHandCardMHoverEaseType = Ease.Linear;

        [TooltipAttribute("選択モードの手札浮遊動作の縦振幅")]
        [SerializeField]
        private float _choiceHoverRangeY = 0.01f;

        [TooltipAttribute("選択モードの手札浮遊動作の周期(秒)")]
        [SerializeField]
        private float _choiceHoverDuration = 2.5f;

        /// <summary>
        /// Set only after the pointer rises past MovableThresholdY during the current hold; it
        /// decides whether a release may drop the card and what onReturned reports.
        /// </summary>
        public bool IsMoving { get; private set; }
        /// <summary>
        /// True from an accepted OnSelect until OnDeselect or a cancel; it blocks Drag otherwise,
        /// guards against a second release, and makes Reposition skip its tween.
        /// </summary>
        private bool _isDragging;

        /// <summary>
        /// Slot pose from the last Reposition; the active and inactive positions are this slot plus
        /// ActiveCardDistance or InactiveCardDistance on Y.
        /// </summary>
        private Vector3 _originalLocalPosition;
        private Vector3 _originalAngles;
        private Vector3 _activeLocalPosition;
        private Vector3 _inactiveLocalPosition;
        /// <summary>
        /// Screen point of the press, the origin for the threshold check in _TouchMove.
        /// </summary>
        private Vector2 _pointerDownPosition;

        /// <summary>
        /// Latest follow tween in moving mode; it is killed on release or cancel before the return
        /// tween starts.
        /// </summary>
        private Tweener _dragTweener;
        private AnimatorHandler _animatorHandler;
        private AnimatorHandler _highLightContainerAnimatorHandler;
        /// <summary>
        /// Id returned by PushBackKey, used to remove the same handler again.
        /// </summary>
        private uint _backKeySeq;
        /// <summary>
        /// Both choice tweeners are kept so EndChoiceAnimation can kill them; the hover tween loops
        /// endlessly and never finishes on its own.
        /// </summary>
        private Tweener _choiceHandCardShrinkingTweener;
        private Tweener _choiceHandCardHoverTweener;
        /// <summary>
        /// Assigned only for non-creature cards, so each use below sits behind a creature check.
        /// </summary>
        private Xft.XffectComponent _spellBallLoopXffect;

        private BoxCollider2D _boxCollider2D;
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Subscribers return true when they take the card, and _Deselect then skips the return
        /// tween; unlike the other events, it has no empty default handler.
        /// </summary>
        public event Func<HandCard, IDroppedTarget, bool> onDropped;

        public event Action<HandCard> onSelected = a => { };

        public event Action<HandCard> onMoveStarted = a => { };

        public event Action<HandCard> onMoveEnded = a => { };

        public event Action<HandCard, bool> onReturned = (a, b) => { };

        public event Action<HandCard, IDroppedTarget> onChooseTargetStarted = (a, b) => { };

        public event Action<HandCard, System.Collections.Generic.List<ITargetCandidate>> onCandidateTargeted = (a, b) => { };

        public event Action<HandCard> onChooseTargetEnded = a => { };

        /// <summary>
        /// Switches the 2D collider and the canvas group's raycast blocking together; the getter is
        /// true only when both are on.
        /// </summary>
        public override bool TouchEnabled
        {
            get { return _boxCollider2D.enabled && _canvasGroup.blocksRaycasts; }
            set
            {
                _boxCollider2D.enabled = value;
                _canvasGroup.blocksRaycasts = value;
            }
        }

        public override bool IsChoosing { get; set; }

        void Awake()
        {
            _boxCollider2D = GetComponent<BoxCollider2D>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _animatorHandler = GetComponent<AnimatorHandler>();
        }

        /// <summary>
        /// Spawns the spell ball effect for non-creature cards only, adds the highlight animator
        /// under the UI card, and hooks this card's own reactions onto its move and return events
        /// alongside any outside subscribers.
        /// </summary>
        protected override void _InitAdditional(uint cardId)
        {
            if (!_cardInfo.IsCreature())
            {
                var spellBallObject = CommonUITools.SpawnPrefab(_spellBallPrefab, _spellBallContainerTransform);
                _spellBallLoopXffect = spellBallObject.GetComponent<Xft.XffectComponent>();
            }
            _highLightContainerAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_highLightContainerPrefab, _uiCard.CachedTransform, true);
            IsChoosing = false;
            // On entering moving mode, creatures play their shift animation; spells also switch on
            // the looping spell ball effect.
            onMoveStarted += obj =>
            {
                if (obj.IsCreature())
                {
                    _animatorHandler.Play(_Trigger.ShiftToMovable.ToString(), false);
                }
                else
                {
                    _spellBallLoopXffect.Active();
                    _animatorHandler.Play(_Trigger.ShiftToMovableSpell.ToString(), false);
                }
            };
            onMoveEnded += obj =>
            {
                if (obj.IsCreature())
                {
                    _animatorHandler.Play(_Trigger.ReturnFromMovable.ToString(), false);
                }
                else if (_animatorHandler.IsCurrentAnimation(_Trigger.ShiftToMovableSpell.ToString()) ||
                         _animatorHandler.IsCurrentAnimation(_Trigger.SpellBallLoop.ToString()))
                {
                    _animatorHandler.Play(_Trigger.ReturnFromMovableSpell.ToString(), false);
                }
            };
            // Runs from the return tween's completion, so the spell ball effect stops only after
            // the card is back in its slot.
            onReturned += (handCard, isMoved) =>
            {
                if (!handCard.IsCreature())
                {
                    _spellBallLoopXffect.DeActive();
                }
            };
        }

        /// <summary>
        /// Reports a raycast hit only while the card is not being held; the point and camera are
        /// not used.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !_isDragging;
        }

        public void OnSelect(PointerEventData eventData)
        {
            // Presses are ignored until IsDrawn is true, and then no back key, drag state or lift
            // is set up.
            if (!IsDrawn) return;
            // The back-key handler is registered before dragging begins so that the back key can
            // cancel this selection; _CancelSelection or OnDeselect removes it again.
            _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(_OnBackKey, true);
            _isDragging = true;
            _Select(eventData);
        }

        public void OnDeselect(PointerEventData eventData)
        {
            // Without an accepted select there is nothing to release, which also makes a release
            // after a cancel a no-op.
            if (!_isDragging)
            {
                return;
            }
            _isDragging = false;
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
            if (_dragTweener != null && _dragTweener.IsPlaying())
            {
                _dragTweener.Kill();
            }
            _Deselect(eventData);
        }

        public void Drag(PointerEventData eventData)
        {
            if (!IsDraggable) return;
            if (!_isDragging) return;
            _TouchMove(eventData);
        }

        public void OnChooseTargetStarted(IDroppedTarget droppedTarget)
        {
            onChooseTargetStarted(this, droppedTarget);
        }

        public void OnChooseTargetEnded()
        {
            onChooseTargetEnded(this);
            IsChoosing = false;
        }

        public void OnGameIsOver()
        {
            _CancelSelection();
        }

        private void _OnBackKey()
        {
            _CancelSelection();
        }

        private void _Select(PointerEventData eventData)
        {
            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_039_card_tap");
            // Clears the fan rotation while held; _ReturnHandCard restores it from
            // _originalAngles.
            CachedTransform.localEulerAngles = Vector3.zero;
            // With default values, slot y 0 rises to y 100 over 0.3 s.
            CachedTransform.DOLocalMoveY(_originalLocalPosition.y + SelectCardDistance, _selectUpDuration);
            if (IsUsable)
            {
                _uiCard.StartGlowAnimation(UICard.GlowAnimationTrigger.SelectStart);
            }
            _pointerDownPosition = eventData.position;
            onSelected(this);
        }

        public void _Deselect(PointerEventData eventData)
        {
            if (IsUsable)
            {
                _uiCard.StartGlowAnimation(UICard.GlowAnimationTrigger.SelectToActive);
            }
            // IsMoving is captured before it is cleared, so the drop check and onReturned still
            // know whether the card was dragged out.
            var isMoved = IsMoving;
            IsMoving = false;
            onMoveEnded(this);
            // A drop is tried only when the card was moved and a target lies under the pointer; a
            // tap or a refused drop falls through to the return tween.
            var target = TargetCandidateFinder.SearchTarget<IDroppedTarget>(eventData);
            if (target != null && isMoved)
            {
                var isDropped = onDropped(this, target);
                if (isDropped)
                {
                    return;
                }
            }

            _ReturnHandCard(isMoved);
        }

        public void ForceReturnHandCard()
        {
            _ReturnHandCard(true);
        }

        private void _ReturnHandCard(bool isMoved)
        {
            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_045_card_cancel");
            CachedTransform.eulerAngles = _originalAngles;
            // Return pose: a draggable, usable card goes to the raised position, a draggable but
            // unusable one to the lowered position, and any other card to the slot.
            var endPos = IsDraggable ? IsUsable ? _activeLocalPosition : _inactiveLocalPosition : _originalLocalPosition;
            CachedTransform.DOLocalMove(endPos, _backToGridDuration).OnComplete(() => { onReturned(this, isMoved); });
        }

        public void _TouchMove(PointerEventData eventData)
        {
            if (!IsMoving)
            {
                // Only the vertical part counts. For example, a press at y 200 and a pointer at y
                // 231 give 31, above the default 30, so moving starts, but the card does not move
                // on that event.
                Vector2 distance = eventData.position - _pointerDownPosition;
                if (distance.y > MovableThresholdY)
                {
                    IsMoving = true;
                    onMoveStarted(this);
                }
            }
            else
            {
                // Projects the pointer onto the dragged object's plane; if that fails, the event
                // is ignored.
                var rect = eventData.pointerDrag.transform as RectTransform;
                Vector3 worldPosition;
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out worldPosition))
                {
                    var cachedRecTransform = GetComponent<RectTransform>();
                    // An unchanged position returns early, skipping both the tween and the
                    // candidate search.
                    if (cachedRecTransform.position == worldPosition)
                    {
                        return;
                    }
                    // Each pointer event starts a new 0.1 s tween toward the pointer, and the
                    // candidates under the pointer are reported on each such event.
                    _dragTweener = cachedRecTransform.DOMove(worldPosition, 0.1f);
                    var candidateList = TargetCandidateFinder.SearchTargets<ITargetCandidate>(eventData);
                    onCandidateTargeted(this, candidateList);
                }
            }
        }

        public override void Reposition(Vector3 position, float rotation, float duration, Action callback)
        {
            // Zero means the class default, so Reposition(p, r, 0, cb) uses _REPOSITION_DURATION.
            duration = duration != 0f ? duration : _REPOSITION_DURATION;
            // The stored poses update even while the card is held or choosing, so a later return
            // or focus tween targets the new slot.
            _originalLocalPosition = position;
            _activeLocalPosition = _originalLocalPosition + new Vector3(0, ActiveCardDistance);
            _inactiveLocalPosition = _originalLocalPosition + new Vector3(0, InactiveCardDistance);
            _originalAngles = new Vector3(0f, 0f, rotation);
            // A held or choosing card stays where it is and the callback runs at once; otherwise
            // the callback waits for the move tween, with the rotation running alongside it.
            if (!_isDragging && !IsChoosing)
            {
                var endPos = IsDraggable ? IsUsable ? _activeLocalPosition : _inactiveLocalPosition : _originalLocalPosition;
                CachedTransform.DOLocalMove(endPos, duration).OnComplete(() => { callback(); });
                CachedTransform.DOLocalRotate(_originalAngles, duration);
            }
            else
            {
                Library.CallbackUtil.Run(callback);
            }
        }

        public override void OnTurnEnd()
        {
            _CancelSelection();
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                _CancelSelection();
            }
        }

        /// <summary>
        /// Trigger names for this card's animator, sent by their member names through ToString.
        /// </summary>
        private enum _Trigger
        {
            DrawCardFront,
            ShiftToMovable,
            ReturnFromMovable,
            ShiftToMovableSpell,
            SpellBallLoop,
            ReturnFromMovableSpell,
            PutInCard,
            PutInOutCard,
            ReturnCard
        }

        /// <summary>
        /// A draggable card that was not usable becomes usable, glows, rises and plays its
        /// highlight; an already usable card is left as it is. A non-draggable card is marked
        /// unusable and settles at its slot.
        /// </summary>
        public override void PlayStartAvailableFocusEffect()
        {
            if (IsDraggable)
            {
                if (!IsUsable)
                {
                    IsUsable = true;
                    _uiCard.StartGlowAnimation(UICard.GlowAnimationTrigger.ActiveStart);
                    CachedTransform.DOLocalMove(_activeLocalPosition, _activeUpDuration);
                    _highLightContainerAnimatorHandler.Play(_HighLightAnimationTrigger.ActiveStart.ToString(), false);
                }
            }
            else
            {
                IsUsable = false;
                CachedTransform.DOLocalMove(_originalLocalPosition, _activeUpDuration);
            }
        }


        /// <summary>
        /// IsUsable is false by the move, so a draggable card always drops to the lowered position
        /// and a non-draggable one goes to its slot; the glow end plays only if the card had been
        /// usable.
        /// </summary>
        public override void PlayEndAvailableFocusEffect()
        {
            if (IsDraggable)
            {
                if (IsUsable)
                {
                    IsUsable = false;
                    _uiCard.StartGlowAnimation(UICard.GlowAnimationTrigger.ActiveEnd);
                }
                CachedTransform.DOLocalMove(IsUsable ? _activeLocalPosition : _inactiveLocalPosition, _activeUpDuration);
            }
            else
            {
                if (IsUsable)
                {
                    IsUsable = false;
                    _uiCard.StartGlowAnimation(UICard.GlowAnimationTrigger.ActiveEnd);
                }
                CachedTransform.DOLocalMove(_originalLocalPosition, _activeUpDuration);
            }
        }

        public override void StartChoiceAnimation(Vector3 targetPosition)
        {
            // Moves to the world target in 0.1 s, then halves the X and Y scale over another 0.1
            // s.
            _choiceHandCardShrinkingTweener = CachedTransform.DOMove(targetPosition, 0.1f).OnComplete(() =>
                {
                    CachedTransform.DOScale(new Vector3(0.5f, 0.5f, 1.0f), 0.1f);
                });
            // Relative, closed path up and down by _choiceHoverRangeY, delayed 0.1 s to start with
            // the shrink and looping until EndChoiceAnimation kills it.
            _choiceHandCardHoverTweener = CachedTransform.DOPath(new Vector3[] {
                    new Vector3(0, _choiceHoverRangeY),
                    new Vector3(0, -1.0f * _choiceHoverRangeY)
                }, _choiceHoverDuration, PathType.CatmullRom, PathMode.Full3D)
                .SetDelay(0.1f)
                .SetOptions(true)
                .SetRelative(true)
                .SetEase(_choiceModeHandCardMHoverEaseType)
                .SetLoops(-1, LoopType.Incremental);
        }

        /// <summary>
        /// Stops both choice tweeners and restores full scale over 0.1 s; the position is left
        /// where the choice animation put it.
        /// </summary>
        public override void EndChoiceAnimation()
        {
            if (_choiceHandCardShrinkingTweener != null)
            {
                _choiceHandCardShrinkingTweener.Kill();
                _choiceHandCardShrinkingTweener = null;
            }
            CachedTransform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.1f);
            if (_choiceHandCardHoverTweener != null)
            {
                _choiceHandCardHoverTweener.Kill();
                _choiceHandCardHoverTweener = null;
            }
        }

        public override void StartSummonAnimation(Vector3 targetPosition, Action nextSequenceCallback, Action completeCallback)
        {
            // The move and the use animation run together, and every named event of the animation
            // calls nextSequenceCallback.
            CachedTransform.DOMove(targetPosition + new Vector3(0, SummonOffsetY), _SUMMON_MOVE_DURATION);
            _uiCard.StartUseAnimation(UICard.UseAnimationTrigger.SummonUnit, eventName => { nextSequenceCallback(); }, completeCallback);
        }

        public override void StartSpellAnimation(Action completeCallback)
        {
            // Named events of the spell use animation are ignored; only completion is reported.
            _uiCard.StartUseAnimation(UICard.UseAnimationTrigger.SummonSpell, eventName =>
            {
            }, completeCallback);
        }

        public override void StartDrawAnimation(int index, Vector3 targetPosition, Action completeCallback)
        {
            // Chained draw: the front animation plays first, then the sibling index is set, then
            // PutInCard runs, and an event of PutInCard starts the arcing move; completeCallback
            // fires when that move ends.
            _animatorHandler.Play(_Trigger.DrawCardFront.ToString(), () =>
            {
                CachedTransform.SetSiblingIndex(index);
                _StartDrawMoveAnimation(targetPosition, completeCallback);
            }, false);
        }

        private void _StartDrawMoveAnimation(Vector3 targetPosition, Action completeCallback)
        {
            // The move starts on a PutInCard event, not when it ends; the animation's own
            // completion does nothing.
            _animatorHandler.Play(_Trigger.PutInCard.ToString(), eventName => { _StartMoveAnimation(targetPosition, completeCallback); }, () => { }, false);
        }

        public override void StartDrawAndRemoveAnimation(Action completeCallback)
        {
            _animatorHandler.Play(_Trigger.DrawCardFront.ToString(), () =>
            {
                // A card drawn only to be removed plays the front animation and PutInOutCard, then
                // the UI card's destruction draw animation, which receives completeCallback.
                _animatorHandler.Play(_Trigger.PutInOutCard.ToString(), null, () => { _uiCard.StartDrawAnimation(UICard.DrawAnimationTrigger.DestructionCard, null, completeCallback);}, false);
            }, false);
        }

        public override void StartDrawFromExceptDeckAnimation(int index, Vector3 targetPosition, bool canAddCard, Action completeCallback)
        {
            // When the card may be added, it arcs into its slot over _externalCardMovingDuration;
            // otherwise it plays PutInOutCard and is destroyed.
            if (canAddCard)
            {
                CachedTransform.SetSiblingIndex(index);
                _animatorHandler.Play(_Trigger.PutInCard.ToString(), eventName =>
                {
                    // Same raised-midpoint arc as _StartMoveAnimation, with its own duration.
                    var midPoint = CachedTransform.localPosition + (targetPosition - CachedTransform.localPosition) / 2 + new Vector3(0, DrawCurveHeight);
                    var path = new[] { midPoint, targetPosition };
                    CachedTransform.DOLocalPath(path, _externalCardMovingDuration, PathType.CatmullRom).SetEase(Ease.InCubic).OnComplete(() => { completeCallback(); });
                }, () => { }, false);
            }
            else
            {
                // No event handling here; destruction begins only when PutInOutCard completes.
                _animatorHandler.Play(_Trigger.PutInOutCard.ToString(), (Action<string>)null,
                    () => 
                    {                    
                        StartDestructionCardAnimation(completeCallback);
                    }, false);
            }
        }

        public override void StartDestructionCardAnimation(Action completeCallback)
        {
            _uiCard.StartDestructionAnimation(completeCallback);
        }

        public override void StartReturnCardAnimation(int index, Vector3 targetPosition, Action completeCallback)
        {
            // The sibling index is set before the animation starts, unlike in StartDrawAnimation,
            // where it waits for the front animation.
            CachedTransform.SetSiblingIndex(index);
            _animatorHandler.Play(_Trigger.ReturnCard.ToString(), () =>
            {
                _StartMoveAnimation(targetPosition, completeCallback);
            }, false);
        }

        private void _StartMoveAnimation(Vector3 targetPosition, Action completeCallback)
        {
            // The arc passes a point halfway to the target, raised by DrawCurveHeight. For
            // example, from (0,0) to (200,0) with height 50 it goes through (100,50) and ends at
            // (200,0) under a cubic ease-in.
            var midPoint = CachedTransform.localPosition + (targetPosition - CachedTransform.localPosition) / 2 + new Vector3(0, DrawCurveHeight);
            var path = new[] { midPoint, targetPosition };
            CachedTransform.DOLocalPath(path, _drawMoveDuration, PathType.CatmullRom).SetEase(Ease.InCubic).OnComplete(() => { completeCallback(); });
        }

        private void _CancelSelection()
        {
            // The back-key handler is removed before the held check, so even a cancel with nothing
            // held clears it.
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
            if (!_isDragging)
            {
                return;
            }
            _isDragging = false;
            if (_dragTweener != null && _dragTweener.IsPlaying())
            {
                _dragTweener.Kill();
            }
            // Mirrors _Deselect but never tries a drop, so a held card always goes back through
            // _ReturnHandCard.
            if (IsUsable)
            {
                _uiCard.StartGlowAnimation(UICard.GlowAnimationTrigger.SelectToActive);
            }
            var isMoved = IsMoving;
            IsMoving = false;
            onMoveEnded(this);
            _ReturnHandCard(isMoved);
        }

        private enum _HighLightAnimationTrigger
        {
            ActiveStart
        }
    }
}

/*
 * Drives the opponent's cards in hand: the face stays hidden by deactivating the card container
 * until the card is played, destroyed or opened for debugging. Layout and lift movement use
 * DOTween on the card's transform, while flips and state poses are triggered on an AnimatorHandler
 * by enum names. Reposition records the card's resting local position and rotation; the opponent
 * touch, drag and detach reactions lift the card from that baseline or restore it. The rotation
 * and lift tweeners are kept in fields so that summon and spell animations can kill them before
 * taking over the transform.
 */
using TeldaRel;

using DG.Tweening;
using UnityEngine;

using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Card;
using static Mana.Model.Config;

namespace Mana.GameComponent.Battle.UI.Hand
{
    public class OpponentHandCard : HandCard
    {
        private enum _OpponentSelectGuideAnimationTrigger
        {
            Start,
            End,
        }

        /// <summary>
        /// Each member's ToString() is the string passed to AnimatorHandler.Play, so renaming a
        /// member changes which animation is requested.
        /// </summary>
        private enum _Trigger
        {
            DrawCardFront,      // ドロー
            DrawCardBack,       // ドロー反転
            ReverseBackToFront, // 反転
            PutInCard,          // 戦場に行く
            PutInOutCard,       // 戦場にいくカード
            ReturnCard,         // 手札に戻る
            DestructionCard,    // 破棄
            DragLoop,           // ドラッグ
            Default,            // 待機
        }

        /// <summary>
        /// Added to a world-space target, because the summon move uses DOMove rather than a local
        /// move.
        /// </summary>
        public float SummonOffsetY = 0.174f;
        [SerializeField]
        [Tooltip("手札ドローアニメーション時間")]
        private float _drawDuration = 0.5f;

        private const float _OPPONENT_ACTION_TOUCH_DURATION = 0.25f;
        private const float _OPPONENT_ACTION_TOUCH_OFFSET = 50f;


        private AnimatorHandler _opponentSelectGuideAnimatiorHandler;
        private AnimatorHandler _animatorHandler;
        private Tweener _repositionRotateTweener;
        private Tweener _opponentActionTweener;

        private Vector3 _originalLocalPosition;
        private Vector3 _originalLocalRotate;

        /// <summary>
        /// Always touchable and the setter does nothing, so HandGridContainer.Reposition never
        /// skips an opponent card.
        /// </summary>
        public override bool TouchEnabled
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always false; setting it fails an assertion, because choice mode is not supported for
        /// the opponent's hand.
        /// </summary>
        public override bool IsChoosing
        {
            get
            {
                return false;
            }
            set
            {
                MANA_ASSERT.Fail(ErrorCode.NOT_IMPLEMENTED, "相手手札が選択モードに入ることは想定されていません");
            }
        }

        void Awake()
        {
            _animatorHandler = GetComponent<AnimatorHandler>();
        }

        /// <summary>
        /// Hides the card face right after the UICard is set up, so the opponent's card shows only
        /// its back.
        /// </summary>
        protected override void _InitAdditional(uint cardId)
        {
            _cardContainerTransform.gameObject.SetActive(false);
        }

        public override void Reposition(Vector3 position, float rotation, float duration, System.Action callback)
        {
            // The baseline that the opponent action lift and restore methods below move from and
            // back to.
            _originalLocalPosition = position;
            _originalLocalRotate = new Vector3(0, 0, rotation);

            // A duration of zero means use the default _REPOSITION_DURATION of 0.15 seconds.
            duration = duration != 0 ? duration : _REPOSITION_DURATION;

            CachedTransform.DOLocalMove(position, duration)
                .OnComplete(() =>
                {
                    // The callback is invoked directly, so HandGridContainer.Reposition always
                    // passes a non-null lambda here.
                    callback();
                });

            // Only the rotation tween is stored, so it is the only repositioning tween that summon
            // and spell can kill.
            _repositionRotateTweener = CachedTransform.DOLocalRotate(_originalLocalRotate, duration);
        }

        public override void StartChoiceAnimation(Vector3 targetPosition)
        {
            throw new System.NotSupportedException();
        }

        public override void EndChoiceAnimation()
        {
            throw new System.NotSupportedException();
        }

        public override void StartSummonAnimation(Vector3 targetPosition, System.Action nextSequenceCallback, System.Action completeCallback)
        {
            _cardContainerTransform.gameObject.SetActive(true);
            // Stops any unfinished tilt or lift tween, so it cannot keep moving the card while it
            // travels to the field.
            if (_repositionRotateTweener != null)
            {
                _repositionRotateTweener.Kill();
                _repositionRotateTweener = null;
            }
            if (_opponentActionTweener != null)
            {
                _opponentActionTweener.Kill();
                _opponentActionTweener = null;
            }

            // 座標再計算
            // 真ん中に寄せるため
            CachedTransform.DOLocalRotate(Vector3.zero, 0f);
            // Moves to the given world position plus SummonOffsetY over 0.2 seconds while the
            // animator flips the card face up.
            CachedTransform.DOMove(targetPosition + new Vector3(0, SummonOffsetY), _SUMMON_MOVE_DURATION);

            _animatorHandler.Play(_Trigger.ReverseBackToFront.ToString());

            // The next step of the sequence runs on an event raised by the UICard's summon
            // animation; the event name is ignored.
            _uiCard.StartUseAnimation(UICard.UseAnimationTrigger.SummonUnit, (string eventName) =>
           {
               nextSequenceCallback();
           }, completeCallback);
        }

        public override void StartSpellAnimation(System.Action completeCallback)
        {
            _cardContainerTransform.gameObject.SetActive(true);
            if (_repositionRotateTweener != null)
            {
                _repositionRotateTweener.Kill();
                _repositionRotateTweener = null;
            }
            if (_opponentActionTweener != null)
            {
                _opponentActionTweener.Kill();
                _opponentActionTweener = null;
            }


            // Spells go to the fixed local SpellOffset with rotation cleared, rather than to a
            // target that the caller gives.
            Vector3 targetPosition = new Vector3(SpellOffset.x, SpellOffset.y);

            CachedTransform.DOLocalMove(targetPosition, _SPELL_MOVE_DURATION);
            CachedTransform.DOLocalRotate(Vector3.zero, _SPELL_MOVE_DURATION);
            _animatorHandler.Play(_Trigger.ReverseBackToFront.ToString());

            // The event handler is empty; only completion is reported back to the caller.
            _uiCard.StartUseAnimation(UICard.UseAnimationTrigger.SummonSpell, (string eventName) => {}, completeCallback);
        }


        public override void StartDrawAnimation(int index, Vector3 targetPosition, System.Action completeCallback)
        {
            _StartMoveAnimation(index, targetPosition, completeCallback);
        }

        public override void StartDrawAndRemoveAnimation(System.Action completeCallback)
        {
            // DrawCardFront plays first; the face is shown and the UICard's destruction animation
            // starts only when that animation calls back, and completeCallback goes to the UICard.
            _animatorHandler.Play(_Trigger.DrawCardFront.ToString(), () =>
                {
                    _cardContainerTransform.gameObject.SetActive(true);
                    _uiCard.StartDrawAnimation(UICard.DrawAnimationTrigger.DestructionCard, null, completeCallback);
                });
        }

        public override void StartDrawFromExceptDeckAnimation(int index, Vector3 targetPosition, bool canAddCard, System.Action completeCallback)
        {
            // When the card cannot join the hand, the destruction animation plays instead of the
            // move, and index and targetPosition are not used.
            if (canAddCard)
            {
                StartDrawAnimation(index, targetPosition, completeCallback);
            }
            else
            {
                StartDestructionCardAnimation(completeCallback);
            }
        }

        public override void StartReturnCardAnimation(int index, Vector3 targetPosition, System.Action completeCallback)
        {
            // The card moves into the hand only after the ReturnCard animation has called back.
            _animatorHandler.Play(_Trigger.ReturnCard.ToString(), () =>
            {
                _StartMoveAnimation(index, targetPosition, completeCallback);
            });
        }

        private void _StartMoveAnimation(int index, Vector3 targetPosition, System.Action completeCallback)
        {

            // Halfway point raised by DrawCurveHeight: from (0,0) to (200,0) with height 100 the
            // path passes (100,100), so the card arcs upward on its way.
            Vector3 midPosition = CachedTransform.localPosition + (targetPosition - CachedTransform.localPosition) / 2f;
            midPosition = midPosition + new Vector3(0, DrawCurveHeight);

            Vector3[] points = new Vector3[]{
                midPosition,
                targetPosition
            };
            // A CatmullRom path through the midpoint to the target, lasting _drawDuration, makes
            // the curve smooth instead of two straight segments.
            CachedTransform.DOLocalPath(points, _drawDuration, PathType.CatmullRom)
                .OnComplete(() =>
                {
                    completeCallback();
                });
        }

        public override void StartDestructionCardAnimation(System.Action completeCallback)
        {
            _animatorHandler.Play(_Trigger.DestructionCard.ToString(), completeCallback);
        }

        public override void OnOpponentActionTouch()
        {
            // The tilt is cleared at once, then the card rises 50 units above the stored baseline
            // in 0.25 seconds; since the target comes from the baseline, repeated touches do not
            // stack up.
            CachedTransform.localEulerAngles = Vector3.zero;
            _opponentActionTweener = CachedTransform.DOLocalMoveY(_originalLocalPosition.y + _OPPONENT_ACTION_TOUCH_OFFSET, _OPPONENT_ACTION_TOUCH_DURATION);
        }

        public override void OnOpponentActionDrag()
        {
            // Same lift as a touch, with the DragLoop pose playing on top.
            _animatorHandler.Play(_Trigger.DragLoop.ToString());
            CachedTransform.localEulerAngles = Vector3.zero;
            _opponentActionTweener = CachedTransform.DOLocalMoveY(_originalLocalPosition.y + _OPPONENT_ACTION_TOUCH_OFFSET, _OPPONENT_ACTION_TOUCH_DURATION);
        }

        public override void OnOpponentActionDetach()
        {
            // Restores the stored rotation and baseline height; x is not touched, since the lift
            // moves only y.
            _animatorHandler.Play(_Trigger.Default.ToString());
            CachedTransform.localEulerAngles = _originalLocalRotate;
            _opponentActionTweener = CachedTransform.DOLocalMoveY(_originalLocalPosition.y, _OPPONENT_ACTION_TOUCH_DURATION);
        }

        /// <summary>
        /// Conditional attributes drop calls to this method from builds where neither
        /// DEBUG_MENU_ENABLED nor DEBUG is defined at the call site.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
        [System.Diagnostics.Conditional("DEBUG")]
        public void OpenHand(bool isOpen)
        {
            _cardContainerTransform.gameObject.SetActive(isOpen);
            if (isOpen)
            {
                _animatorHandler.Play(_Trigger.ReverseBackToFront.ToString());
            }
            else
            {
                _animatorHandler.Play(_Trigger.Default.ToString());
            }
        }
    }
}

/*
 * Drives the battle UI element for a guardian power. Activate arms it once the user has enough
 * mana. Its owner then presses and drags it toward a target, after which it is either used through
 * the onDropped listener and StartUseAnimation or tweened back to its starting position. The
 * pointer path runs OnPointerDown, OnBeginDrag, OnDrag, OnEndDrag and OnPointerUp, and the public
 * events report moves, candidate targets and the drop decision to listeners. The flags IsUsable,
 * _isMoveLocked and _isDragging are shared by all these handlers, along with the back-key
 * sequence. Initialize must run first because it spawns every effect instance the other methods
 * use and records the home position.
 */
using TeldaRel = System;
using Mana.Framework.GameComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Resource;
using Mana.GameComponent.Common.Event;

namespace Mana.GameComponent.Battle.UI.Guardian
{
    /// <summary>
    /// Unity adds a LongPress component to the GameObject when this component is attached in the
    /// editor.
    /// </summary>
    [RequireComponent(typeof(LongPress))]
    public class GuardianPower : GameBehaviour, IDroppable
    {
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event System.Action<GuardianPower> onMoveStarted = _ => { };
        public event System.Action<GuardianPower> onMoveEnded = _ => { };
        public event System.Action<GuardianPower> onPointerDown = _ => { };
        public event System.Action<GuardianPower> onPointerUp = _ => { };
        /// <summary>
        /// Unlike the other events, this one starts with no handler. Its boolean result decides in
        /// OnEndDrag whether the power stays where it was dropped (true) or goes back home.
        /// </summary>
        public event Func<GuardianPower, IDroppedTarget, bool> onDropped;
        public event System.Action<GuardianPower, List<ITargetCandidate>> onCandidateTargeted = (_, __) => { };

        [SerializeField]
        private RawImage _guardianPowerIconImage;

        [SerializeField]
        private AnimatorHandler _guardianPowerAnimatorHandler;

        [SerializeField]
        private GameObject _enableEffectPrefab;

        [SerializeField]
        private GameObject _useGuardianPowerEffectPrefab;

        [SerializeField]
        private AnimatorHandler _guardianPowerIconAnimatorHandler;

        [SerializeField]
        private AnimatorHandler _glowEffectAnimatorHandler;

        [SerializeField]
        private RectTransform _spellBallContainerRectTransform;

        [SerializeField]
        private RectTransform _spellBallLoopContainerRectTransform;

        [SerializeField]
        private RectTransform _spellBallSparkContainerRectTransform;

        [SerializeField]
        private RectTransform _opponentSelectGuideContainerRectTransform;

        [SerializeField]
        private AnimatorHandler _spellBallAnimatorHandler;

        [SerializeField]
        private GameObject _spellBallLoopPrefab;

        [SerializeField]
        private GameObject _spellBallSparkPrefab;

        [SerializeField]
        private GameObject _awakenSpellBallLoopPrefab;

        [SerializeField]
        private GameObject _awakenSpellBallSparkPrefab;

        [SerializeField]
        private RectTransform _awakeSpellBallLoopContainerRectTransform;

        [SerializeField]
        private RectTransform _awakeSpellBallSparkContainerRectTransform;

        [SerializeField]
        private GameObject _opponentSelectGuidePrefab;

        [SerializeField]
        private CanvasGroup _guardianPowerContents;
        [SerializeField]
        private Text _guardianManaCostText;

        /// <summary>
        /// This duration in seconds is shared by the whole object's move-back tween and the
        /// spell-ball container's return to local zero.
        /// </summary>
        private const float _BACK_TO_DURATION = 0.35f;
        private SpellBallHelper _spellBallHelper;
        private BattleUser _user;
        private GuardianModel _guardianModel;
        private bool _isSelf;
        /// <summary>
        /// Captured once in Initialize; every return goes to this world position.
        /// </summary>
        private Vector3 _originalPosition;
        /// <summary>
        /// Stays true until Activate succeeds, and OnBeginDrag refuses to start a drag while it is
        /// set.
        /// </summary>
        private bool _isMoveLocked;
        private bool _isDragging;
        /// <summary>
        /// Set by OnGameIsOver and never cleared here. Every pointer and drag handler checks it
        /// first.
        /// </summary>
        private bool _isDisabledTouchInputByGameIsOver;
        /// <summary>
        /// Holds the sequence from the latest PushBackKey in OnPointerDown. Each press overwrites
        /// it, and it is removed on pointer-up, on a failed drop, on return and on Deactivate.
        /// </summary>
        private uint _backKeySeq;
        private Dictionary<string, SkillKeywordModel> _keyToSkillKeywordModelMap;
        /// <summary>
        /// Reset on every press and set by OnBeginDrag, so OnPointerUp can tell a tap from a drag.
        /// </summary>
        private bool _isMoved;
        private AnimatorHandler _enableEffectAnimatorHandler;
        private AnimatorHandler _useGuardianPowerEffectAnimatorHandler;
        /// <summary>
        /// Loop and spark effects exist in normal and awake variants, and the helper methods below
        /// pick one by the user's current awake state.
        /// </summary>
        private Xft.XffectComponent _spellBallLoopXffect;
        private Xft.XffectComponent _spellBallSparkXffect;
        private Xft.XffectComponent _awakeSpellBallLoopXffect;
        private Xft.XffectComponent _awakeSpellBallSparkXffect;
        private AnimatorHandler _opponentSelectGuideAnimatiorHandler;
	    private GuardianPowerTouchHandler _touchHandler;

        /// <summary>
        /// Alpha applied to the contents CanvasGroup in choice-mode non-appeal view; the default is
        /// 0.3.
        /// </summary>
        [SerializeField]
        private float _choiceModeNonAppealAlphaRate = 0.3f;

        public bool IsUsable { get; private set; }
        public BattleUser User { get { return _user; } }
        /// <summary>
        /// Read live from the user, so the awake state can differ between the start and the end of
        /// a drag.
        /// </summary>
        private bool _isAwake { get { return _user.IsAwake; } }

		/// <summary>
		/// Fetched from the same GameObject on first access, then cached.
		/// </summary>
		public GuardianPowerTouchHandler TouchHandler {
			get {
				if ( this._touchHandler == null ) {
					this._touchHandler = GetComponent<GuardianPowerTouchHandler>();
				}
				return this._touchHandler;
			}
		}

        /// <summary>
        /// Stores the dependencies, locks movement until Activate, and spawns every effect instance
        /// hidden or deactivated. Both loop variants are spawned into the loop container and both
        /// spark variants into the spark container.
        /// </summary>
        public void Initialize(BattleUser user, SpellBallHelper spellBallHelper, GuardianModel guardianModel, bool isSelf, Dictionary<string, SkillKeywordModel> keyToSkillKeywordModelMap)
        {
            _user = user;
            _spellBallHelper = spellBallHelper;
            _guardianModel = guardianModel;
            _isSelf = isSelf;
            _keyToSkillKeywordModelMap = keyToSkillKeywordModelMap;
            // The world position at this moment becomes the target of every later return.
            _originalPosition = CachedTransform.position;
            _isMoveLocked = true;
            _isDragging = false;

            _enableEffectAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_enableEffectPrefab, CachedTransform);
            _useGuardianPowerEffectAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_useGuardianPowerEffectPrefab, CachedTransform);
            _enableEffectAnimatorHandler.CachedGameObject.SetActive(false);
            _useGuardianPowerEffectAnimatorHandler.CachedGameObject.SetActive(false);
            _spellBallAnimatorHandler.EnableAnimator(false);
            var spellBallLoop = CommonUITools.SpawnPrefab(_spellBallLoopPrefab, _spellBallLoopContainerRectTransform);
            var awakenSpellBallLoop = CommonUITools.SpawnPrefab(_awakenSpellBallLoopPrefab, _spellBallLoopContainerRectTransform);
            _spellBallLoopXffect = spellBallLoop.GetComponent<Xft.XffectComponent>();
            _awakeSpellBallLoopXffect = awakenSpellBallLoop.GetComponent<Xft.XffectComponent>();
            _spellBallLoopXffect.DeActive();
            _awakeSpellBallLoopXffect.DeActive();

            var spellBallSpark = CommonUITools.SpawnPrefab(_spellBallSparkPrefab, _spellBallSparkContainerRectTransform);
            var awakenSpellBallSpark = CommonUITools.SpawnPrefab(_awakenSpellBallSparkPrefab, _spellBallSparkContainerRectTransform);
            _spellBallSparkXffect = spellBallSpark.GetComponent<Xft.XffectComponent>();
            _awakeSpellBallSparkXffect = awakenSpellBallSpark.GetComponent<Xft.XffectComponent>();
            _spellBallSparkXffect.DeActive();
            _awakeSpellBallSparkXffect.DeActive();

            // The icon texture is looked up by the guardian model's ID.
            _guardianPowerIconImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GuardianPower, _guardianModel.ID);
            _opponentSelectGuideAnimatiorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_opponentSelectGuidePrefab, _opponentSelectGuideContainerRectTransform);
            _opponentSelectGuideAnimatiorHandler.CachedGameObject.SetActive(false);
        }

        /// <summary>
        /// Only the model and the icon change; activation state and effects stay as they are, and
        /// GetTargetType then reads the new model's skill.
        /// </summary>
        public void ChangeGuardianPower(Mana.Model.Battle.Guardian guardian)
        {
            _guardianModel = guardian.GuardianModel;
            _guardianPowerIconImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GuardianPower, guardian.GuardianModel.ID);
        }

        public SkillTargetType GetTargetType()
        {
            // A fresh BattleSkill is built on every call from the current SkillId and keyword map.
            BattleSkill skill = new BattleSkill(_guardianModel.SkillId, _keyToSkillKeywordModelMap);
            return skill.targetType;
        }

        public CardType GetCardType()
        {
            // The result does not depend on the guardian.
            return CardType.Sorcery;
        }

        /// <summary>
        /// Deactivate runs first, so IsUsable is already false when a drag in progress is
        /// cancelled, and the return tween's completion does not replay the active animations.
        /// </summary>
        public void OnTurnEnd()
        {
            Deactivate();

            if (_isDragging)
            {
                _MoveEnd();
                _ReturnToOriginalPosition();
            }
        }

        /// <summary>
        /// Same cancellation as OnTurnEnd, then latches touch input off for the rest of the game.
        /// </summary>
        public void OnGameIsOver()
        {
            Deactivate();

            if (_isDragging)
            {
                _MoveEnd();
                _ReturnToOriginalPosition();
            }

            _isDisabledTouchInputByGameIsOver = true;
        }

        /// <summary>
        /// Three guards apply in turn: game over, movement still locked (not activated), and a
        /// power that belongs to the other side. A drag that passes all three shows the loop effect
        /// of the current awake variant and starts the spell-ball animation. It also ends the
        /// active and select glow.
        /// </summary>
        public void OnBeginDrag()
        {
            if (_isDisabledTouchInputByGameIsOver)
            {
                return;
            }

            if (_isMoveLocked)
            {
                return;
            }

            if (!_isSelf)
            {
                return;
            }

            _isMoved = true;
            _isDragging = true;

            _SpellBallLoopXffect().Active();
            _spellBallAnimatorHandler.EnableAnimator(true);
            _spellBallAnimatorHandler.Play(_SpellBallAnimationTrigger.Start.ToString());
            _guardianPowerAnimatorHandler.Play(GuardianPowerAnimationTrigger.ActiveEnd.ToString());
            _glowEffectAnimatorHandler.Play(_GlowEffectAnimationTrigger.SelectEnd.ToString());
            _spellBallHelper.ShowSpellBallInEffect(_spellBallContainerRectTransform, _isAwake);
            onMoveStarted(this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_isDisabledTouchInputByGameIsOver)
            {
                return;
            }

            if (!_isDragging)
            {
                return;

            }
            // Converts the screen position to a world point on the plane of the dragged object's
            // RectTransform. If the conversion fails, nothing moves and no targets are searched.
            RectTransform rectTransform = eventData.pointerDrag.transform as RectTransform;
            Vector3 worldPoint;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out worldPoint))
            {
                RectTransform spellBallContainerRectTransform = _spellBallContainerRectTransform;
                // An unchanged world point returns early, so the target search and event only run
                // when the spell ball actually moves.
                if (spellBallContainerRectTransform.position == worldPoint)
                {
                    return;
                }

                spellBallContainerRectTransform.position = worldPoint;

                // Candidates under the pointer are reported on every move so listeners can update
                // highlights.
                List<ITargetCandidate> targetCandidates = TargetCandidateFinder.SearchTargets<ITargetCandidate>(eventData);
                onCandidateTargeted(this, targetCandidates);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_isDisabledTouchInputByGameIsOver)
            {
                return;
            }

            if (!_isDragging)
            {
                return;
            }

            // Ending the move first clears _isDragging and raises onMoveEnded before the drop
            // listener runs.
            _MoveEnd();

            IDroppedTarget droppedTarget = TargetCandidateFinder.SearchTarget<IDroppedTarget>(eventData);

            if (droppedTarget != null)
            {
                // A true result returns straight away, leaving the position and the back-key entry
                // untouched.
                bool isSucceed = onDropped(this, droppedTarget);

                if (isSucceed)
                {
                    return;
                }
            }

            // Reached when there is no drop target or the listener rejects the drop; the power
            // tweens back home.
            _ReturnToOriginalPosition();
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
        }

        /// <summary>
        /// Runs even when the power is not usable: it plays the tap sound and select glow, and
        /// pushes _OnBackKey so a back press during the touch cancels it.
        /// </summary>
        public void OnPointerDown()
        {
            if (_isDisabledTouchInputByGameIsOver)
            {
                return;
            }

            _isMoved = false;
            _glowEffectAnimatorHandler.Play(_GlowEffectAnimationTrigger.SelectStart.ToString());
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_047_gd_pow_tap");
            onPointerDown(this);
            _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(_OnBackKey);
        }

        public void OnPointerUp()
        {
            if (_isDisabledTouchInputByGameIsOver)
            {
                return;
            }

            // The glow takes one of three paths: not usable plays SelectEnd; a usable tap without
            // a drag plays SelectToActive; after a drag nothing plays here, because OnBeginDrag
            // and the return tween already handled the glow.
            if (!IsUsable)
            {
                _glowEffectAnimatorHandler.Play(_GlowEffectAnimationTrigger.SelectEnd.ToString());
            }
            else if (!_isMoved)
            {
                _glowEffectAnimatorHandler.Play(_GlowEffectAnimationTrigger.SelectToActive.ToString());
            }

            onPointerUp(this);
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
        }

        /// <summary>
        /// The opponent's press shows the selection guide, which is hidden again in the completion
        /// callback of its End animation.
        /// </summary>
        public void OnOpponentPointerDown()
        {
            _opponentSelectGuideAnimatiorHandler.CachedGameObject.SetActive(true);
            _opponentSelectGuideAnimatiorHandler.Play(_OpponentSelectGuideAnimationTrigger.Start.ToString());
        }

        public void OnOpponentPointerUp()
        {
            _opponentSelectGuideAnimatiorHandler.Play(_OpponentSelectGuideAnimationTrigger.End.ToString(), () => { _opponentSelectGuideAnimatiorHandler.CachedGameObject.SetActive(false); });
        }

        /// <summary>
        /// Plays the use sound, stops the loop effect, ends the spell ball and adds a spark only on
        /// the owner's side. When the use effect finishes, the power snaps home without a tween,
        /// completeCallback runs, the effect hides and the icon darkens. Deactivate runs
        /// immediately, so IsUsable is already false when the callback fires.
        /// </summary>
        public void StartUseAnimation(System.Action completeCallback)
        {
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_049_gd_pow_use");
            _spellBallAnimatorHandler.CachedGameObject.SetActive(true);
            _SpellBallLoopXffect().DeActive();
            _spellBallAnimatorHandler.Play(_SpellBallAnimationTrigger.End.ToString());

            if (_isSelf)
            {
                _SpellBallSparkXffect().Active();
            }

            _useGuardianPowerEffectAnimatorHandler.CachedGameObject.SetActive(true);
            _useGuardianPowerEffectAnimatorHandler.Play(UseGuardianPowerEffectAnimationTrigger.UseGuardianPower.ToString(), () =>
            {
                // Passing false skips the tween, so the completion branch that could replay the
                // active animations is never reached.
                _ReturnToOriginalPosition(false);
                completeCallback();
                _useGuardianPowerEffectAnimatorHandler.CachedGameObject.SetActive(false);
                _guardianPowerIconAnimatorHandler.Play(_GuardianPowerIconAnimationTrigger.Darken.ToString());
            });
            Deactivate();
        }

        /// <summary>
        /// Mana is checked before the already-usable guard, so a call without enough mana changes
        /// nothing even when the power is not yet usable.
        /// </summary>
        public void Activate()
        {
            //マナが足りてなかったら何もせずに return する
            if (!_user.HasEnoughManaForGuardianPowerUse())
            {
                return;
            }

            if (IsUsable)
            {
                return;
            }

            IsUsable = true;
            _isMoveLocked = false;
            // Makes sure the GameObject is shown before its effects play.
            CachedGameObject.SetActive(true);
            _enableEffectAnimatorHandler.CachedGameObject.SetActive(true);
            _enableEffectAnimatorHandler.Play(EnableEffectAnimationTrigger.Enable.ToString(), () =>
            {
                // The conditions are checked again inside the callback because a drag, a
                // Deactivate or spent mana can happen while the enable animation is playing.
                bool isActivateGuardianPowerAnimation =
                    IsUsable &&
                    !_isMoveLocked &&
                    !_isDragging &&
                    _user.HasEnoughManaForGuardianPowerUse();

                if (isActivateGuardianPowerAnimation)
                {
                    _guardianPowerAnimatorHandler.Play(GuardianPowerAnimationTrigger.ActiveStart.ToString());
                    _glowEffectAnimatorHandler.Play(_GlowEffectAnimationTrigger.ActiveStart.ToString());
                }
            });
            // The icon lightens at once, without waiting for the enable animation.
            _guardianPowerIconAnimatorHandler.Play(_GuardianPowerIconAnimationTrigger.Lighten.ToString());
        }

        /// <summary>
        /// Does nothing if the power is already unusable, so repeated calls from turn end, game
        /// over and use are harmless. Otherwise it locks movement, drops the back-key entry and
        /// hides the enable effect before the animation branches.
        /// </summary>
        public void Deactivate()
        {
            if (!IsUsable)
            {
                return;
            }

            IsUsable = false;
            _isMoveLocked = true;
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
            _enableEffectAnimatorHandler.CachedGameObject.SetActive(false);

            if (_isSelf)
            {
                if (_user.IsHeroPowerUsed)
                {
                    //プレイヤー時　ヒーローパワーが使用されたらガーディアンパワーは常に非アクティブにするため、処理をとばす
                    return;
                }
                else
                {
                    _guardianPowerAnimatorHandler.Play(GuardianPowerAnimationTrigger.ActiveEnd.ToString());
                    _glowEffectAnimatorHandler.Play(_GlowEffectAnimationTrigger.ActiveEnd.ToString());
                    _guardianPowerIconAnimatorHandler.Play(_GuardianPowerIconAnimationTrigger.Darken.ToString());
                }
            }
            else
            {
                // On the opponent's side with hero power used, the active and glow animations end
                // but the icon is not darkened, unlike the branch below.
                if (_user.IsHeroPowerUsed)
                {
                    //ヒーローパワー時 ガーディアンパワーの演出は消す
                    _guardianPowerAnimatorHandler.Play(GuardianPowerAnimationTrigger.ActiveEnd.ToString());
                    _glowEffectAnimatorHandler.Play(_GlowEffectAnimationTrigger.ActiveEnd.ToString());
                }
                else
                {
                    //ガーディアン時の非アクティブにする処理
                    _guardianPowerAnimatorHandler.Play(GuardianPowerAnimationTrigger.ActiveEnd.ToString());
                    _glowEffectAnimatorHandler.Play(_GlowEffectAnimationTrigger.ActiveEnd.ToString());
                    _guardianPowerIconAnimatorHandler.Play(_GuardianPowerIconAnimationTrigger.Darken.ToString());
                }
            }
        }

        /// <summary>
        /// The back key acts like releasing the pointer, then cancels any drag by tweening home.
        /// </summary>
        private void _OnBackKey()
        {
            OnPointerUp();

            if (_isDragging)
            {
                _MoveEnd();
                _ReturnToOriginalPosition();
            }
        }

        /// <summary>
        /// Unity calls this when the application pauses or resumes. A drag is cancelled only on
        /// pause, and resuming does not restore it.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause && _isDragging)
            {
                _MoveEnd();
                _ReturnToOriginalPosition();
            }
        }

        public void PlayDeadAnimation()
        {
            _guardianPowerAnimatorHandler.Play(GuardianPowerAnimationTrigger.GuardianDead.ToString());
        }

        /// <summary>
        /// The text shown is the only stored copy of the cost, and ShouldUpdateGuardianPowerCost
        /// reads it back.
        /// </summary>
        public void UpdateGuardianPowerCost( int guardianPowerCost )
		{
			_guardianManaCostText.text = guardianPowerCost.ToString();
        }

        /// <summary>
        /// コストの更新が必要かの取得
        /// </summary>
        /// <param name="guardianPowerCost">Guardian power cost.</param>
        /// <returns>表示中のコストと異なればtrue.</returns>
        public bool ShouldUpdateGuardianPowerCost( int guardianPowerCost )
        {
            // For example, text "3" with an argument of 4 parses to 3 and returns true.
            int  prevCost = Convert.ToInt32(_guardianManaCostText.text);

            return guardianPowerCost != prevCost;
        }

        /// <summary>
        /// Member names are turned into animator trigger strings with ToString, so renaming a
        /// member changes the trigger that is fired.
        /// </summary>
        private enum UseGuardianPowerEffectAnimationTrigger
        {
            UseGuardianPower,
        }

        private enum _SpellBallAnimationTrigger
        {
            Start,
            End,
        }

        private enum _GlowEffectAnimationTrigger
        {
            ActiveStart,
            ActiveEnd,
            SelectStart,
            SelectToActive,
            SelectEnd,
        }

        private enum GuardianPowerAnimationTrigger
        {
            SelectStart,
            SelectEnd,
            UseGuardianPower,
            EnableGuardianPower,
            ActiveStart,
            ActiveEnd,
            GuardianDead
        }

        private enum EnableEffectAnimationTrigger
        {
            Enable,
        }

        private enum _GuardianPowerIconAnimationTrigger
        {
            Lighten,
            Darken,
        }

        private enum _OpponentSelectGuideAnimationTrigger
        {
            Start,
            End,
        }

        /// <summary>
        /// Clears the drag flag before notifying, so listeners already see the drag as ended.
        /// </summary>
        private void _MoveEnd()
        {
            _isDragging = false;
            onMoveEnded(this);
        }

        /// <summary>
        /// Turns off both the normal and the awake variants, whatever the current awake state is.
        /// </summary>
        private void _DeActiveAllSpellBallXffect()
        {
            _awakeSpellBallLoopXffect.DeActive();
            _spellBallLoopXffect.DeActive();
            _awakeSpellBallSparkXffect.DeActive();
            _spellBallSparkXffect.DeActive();
        }

        /// <summary>
        /// The tween path moves the object to its original world position and the spell-ball
        /// container back to local zero, both over _BACK_TO_DURATION. On completion it turns off
        /// the effects and, only if the power is still usable, replays the active animations, the
        /// spell-ball-out effect and the cancel sound. The instant path only sets the position.
        /// Both paths remove the back-key entry.
        /// </summary>
        private void _ReturnToOriginalPosition(bool withTweenAnimation = true)
        {
            if (withTweenAnimation)
            {
                CachedTransform.DOMove(_originalPosition, _BACK_TO_DURATION).OnComplete(() =>
                {
                    _DeActiveAllSpellBallXffect();
                    if(IsUsable) {
                        _guardianPowerAnimatorHandler.Play(GuardianPowerAnimationTrigger.ActiveStart.ToString());
                        _glowEffectAnimatorHandler.Play(_GlowEffectAnimationTrigger.ActiveStart.ToString());
                        _guardianPowerIconAnimatorHandler.Play(_GuardianPowerIconAnimationTrigger.Lighten.ToString());
                        _spellBallHelper.ShowSpellBallOutEffectForGuardianPower(_spellBallContainerRectTransform, _isAwake);
                        GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_048_gd_pow_drag_cancel");
                    }
                });
                _spellBallContainerRectTransform.DOLocalMove(Vector3.zero, _BACK_TO_DURATION);
            }
            else
            {
                CachedTransform.position = _originalPosition;
            }

            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
        }

        /// <summary>
        /// This and the three helpers below return the awake variant while the user is awake, and
        /// the normal one otherwise.
        /// </summary>
        private GameObject _SpellBallLoopPrefab()
        {
            if (_isAwake)
            {
                return _awakenSpellBallLoopPrefab;
            }
            return _spellBallLoopPrefab;
        }

        private GameObject _SpellBallSparkPrefab()
        {
            if (_isAwake)
            {
                return _awakenSpellBallSparkPrefab;
            }
            return _spellBallSparkPrefab;
        }

        private Xft.XffectComponent _SpellBallLoopXffect()
        {
            if (_isAwake)
            {
                return _awakeSpellBallLoopXffect;
            }
            return _spellBallLoopXffect;
        }

        private Xft.XffectComponent _SpellBallSparkXffect()
        {
            if (_isAwake)
            {
                return _awakeSpellBallSparkXffect;
            }
            return _spellBallSparkXffect;
        }

        /// <summary>
        /// Dims the contents to the configured alpha; OnExitChoiceModeNonAppealView restores full
        /// opacity.
        /// </summary>
        public void OnEnterChoiceModeNonAppealView()
        {
            _guardianPowerContents.alpha = _choiceModeNonAppealAlphaRate;
        }

        public void OnExitChoiceModeNonAppealView()
        {
            _guardianPowerContents.alpha = 1;
        }
    }
}

/*
 * Drives the on-field view of one unit card in battle. It holds the card's UserCard, draws its
 * image, power and life, and plays Animator triggers, DOTween moves, sounds and spawned effects
 * when outside code reports turn, touch, attack, death, swap and status events. Initialize must
 * run first: it fixes the phase, spawns the summon, destruction and waiting effects, and builds
 * the handler list that PlayAnimation searches. The power and life on screen live in separate view
 * fields that move by deltas, so the display can lag behind the UserCard until an update or change
 * animation applies the difference. Card-content animations all go through
 * _PlayCardContentsAnimation, where a shared AnimationResult makes later requests wait until an
 * earlier request that was given an end callback has finished. Status effects are counted per
 * status ID, so overlapping applications share one effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.Library.Animation;
using Mana.Model.Card;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using Mana.Resource;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Field
{
    /// <summary>
    /// Unity adds a FieldCardTouchHandler whenever this component is added, so the lazy
    /// TouchHandler getter below always has one to find.
    /// </summary>
    [RequireComponent(typeof(FieldCardTouchHandler))]
    public class FieldCard : GameBehaviour, ILifeGameComponent
    {
        /// <summary>
        /// Selects which touch, turn and animation branches run. Initialize, OnTurnStart and
        /// OnMovedAcrossUsers set ControllerTurn or EnemyTurn, and OnTurnEnd sets IntermediateTurn
        /// until the next turn starts.
        /// </summary>
        private enum Phase
        {
            ControllerTurn, // コントローラーが操作しているターン
            EnemyTurn, // コントローラーの操作を受け付けないターン
            IntermediateTurn, // 次のフェイズにまだ移行していないためフェイズ値が確定していないターン
        }

        /// <summary>
        /// Each name reaches the card contents AnimatorHandler as a string through ToString, both
        /// for Play and for IsCurrentAnimation. A name must therefore match its Animator state or
        /// trigger exactly, and renaming one silently breaks that match.
        /// </summary>
        private enum CardContentsAnimationTrigger
        {
            UnitSummonGlow,
            UnitSmokeM,
            UnitActiveStart,
            UnitActiveLoop,
            UnitActiveEnd,
            UnitTargetStart,
            UnitTargetEnd,
            UnitDestruction,
            UnitAttackStart,
            UnitAttackEnd,
            UnitDamageSwing,
            UnitHover,
            Default
        }

        /// <summary>
        /// Passed by name to the frame lightline handler by StartTauntAnimation and
        /// EndTauntAnimation, so these names must match that Animator too.
        /// </summary>
        private enum EffectUnitFrameLightlineTrigger
        {
            TauntStart,
            TauntLoop,
            TauntEnd
        }

        /// <summary>
        /// Played by name on the attack or HP icon handler, depending on whether the shown value
        /// went up or down.
        /// </summary>
        private enum StatusAnimationTrigger
        {
            ParameterUp,
            ParameterDown
        }

        /// <summary>
        /// Seconds StartChangeAnimation waits after swapping in the new card before it re-enables
        /// touch and calls its completion callback. It is a timer, not an animation event.
        /// </summary>
        [Tooltip("ユニットが変身するときに次のアニメーションに移るまでの時間")]
        [SerializeField] private double _changeUnitDuration = 0.8f;
        /// <summary>
        /// Seconds DOMove takes to carry the card to its target cell in StartMoveAnimation.
        /// </summary>
        [SerializeField] private float _moveAnimationInterval = 0.5f;
        /// <summary>
        /// Duration in seconds that StartShakeAnimation passes to DOShakePosition, together with
        /// the strength and vibrato fields below.
        /// </summary>
        [SerializeField] private float _shakeAnimationInterval = 0.25f;
        [SerializeField] private float _shakeStrength = 30;
        [SerializeField] private int _shakeCount = 10;
        /// <summary>
        /// Read by callers through PreAttackDistance; no code in this class uses it directly.
        /// </summary>
        [SerializeField] private Vector2 _preAttackDistance = new Vector2(0, 0.05f);
        /// <summary>
        /// Alpha the whole card container takes during OnEnterChoiceModeNonAppealView;
        /// OnExitChoiceModeNonAppealView puts it back to 1.
        /// </summary>
        [SerializeField] private float _choiceModeNonAppealAlphaRate = 0.3f;

        [SerializeField] private RawImage _cardImage;
        [SerializeField] private Image _frameImage;
        [SerializeField] private Image _normalImage1;
        [SerializeField] private Image _normalImage2;
        [SerializeField] private Image _tauntImage1;
        [SerializeField] private Image _tauntImage2;
        [SerializeField] private Image _tauntImage3;
        /// <summary>
        /// Swapped in by SetUserCard when the card's CardInfo is golden. The second taunt sprite is
        /// used for both the second and the third taunt image.
        /// </summary>
        [SerializeField] private Sprite _frameGoldSprite;
        [SerializeField] private Sprite _tauntGoldSprite1;
        [SerializeField] private Sprite _tauntGoldSprite2;
        [SerializeField] private Vector3 _goldenEffectUnitWaintingBgScale;
        [SerializeField] private Transform _goldenEffectUnitWaintingBgTransform;
        [SerializeField] private GameObject _cardContainerGameObject;
        [SerializeField] private CanvasGroup _cardContainerCanvasGroup;
        [SerializeField] private GameObject _cardContentsGameObject;
        [SerializeField] private Transform _cardContainerTransform;
        [SerializeField] private Transform _cardContentsTransform;
        [SerializeField] private Transform _skillIconParentTransform;
        [SerializeField] private Transform _effectUnitAttackFrontTransform;
        [SerializeField] private AnimatorHandler _cardContentsHandler;
        [SerializeField] private AnimatorHandler _cardDeformContentsHandler;
        [SerializeField] private AnimatorHandler _attackIconAnimatorHandler;
        [SerializeField] private AnimatorHandler _hpIconAnimatorHandler;
        [SerializeField] private AnimatorHandler _effectUnitFrameLightlineAnimatorHandler;
        [SerializeField] private Text _attackText;
        [SerializeField] private Text _hpText;
        /// <summary>
        /// Shown while the unit has summoning sickness and hidden once it can act or dies.
        /// Initialize spawns the waiting Xffect under this object.
        /// </summary>
        [SerializeField] private GameObject _effectUnitWaitingGameObject;
        [SerializeField] private Transform _opponentSelectGuideContainerRectTransform;
        [SerializeField] private GameObject _opponentSelectGuidePrefab;
        /// <summary>
        /// Raised by OnDead, which SetUserCard calls when it is given null. It starts with an empty
        /// handler, so invoking it needs no null check.
        /// </summary>
        public event Action onDead = () => { };

        private FieldCardTouchHandler _touchHandler;
        /// <summary>
        /// Built by Initialize and searched by PlayAnimation, so it is null until Initialize has
        /// run.
        /// </summary>
        private List<AnimatorHandler> _animatorHandlerList;
        /// <summary>
        /// Starts as IntermediateTurn, so no turn-specific branch runs before Initialize or
        /// OnTurnStart sets a real phase.
        /// </summary>
        private Phase _currentPhase = Phase.IntermediateTurn;
        private GameObject _skillIconGrandParentGameObject;

        /// <summary>
        /// Completion flag shared by every card-content animation request. A request waits until
        /// IsDone is true, and a request with an end callback swaps in a new unfinished result that
        /// its callback later marks done.
        /// </summary>
        private AnimationResult _cardContentsAnimationResult = new AnimationResult();
        /// <summary>
        /// Holds the wait-and-play subscriptions. AddTo ties it to this component's lifetime, so
        /// pending requests are disposed along with the component.
        /// </summary>
        private UniRx.CompositeDisposable _cardContentsAnimationSubscriptions = new UniRx.CompositeDisposable();

        private UserCard _userCard;
        /// <summary>
        /// Set once by Initialize; later Initialize calls return early.
        /// </summary>
        private bool _isInitialized;
        private bool _isControllerTurn;
        /// <summary>
        /// Controller this view last synced to. IsMovingAcrossUsers compares it with the UserCard's
        /// current controller.
        /// </summary>
        private uint _controllerUserId;
        private uint _fieldIndex;
        private Transform _powerNumTransform;
        private Transform _toughnessNumTransform;
        private Animator _powerNumAnimator;
        private Animator _toughnessNumAnimator;
        private AnimatorHandler _triggerAbilityIconAnimatorHandler;
        private AnimatorHandler _deathRattleAbilityIconAnimatorHandler;
        private FieldCardBrightFrame _fieldCardBrightFrame;
        /// <summary>
        /// Values currently drawn on the card. They can differ from the UserCard until
        /// UpdateCardInfo or a change animation applies the difference, and the maximum bounds the
        /// life shown.
        /// </summary>
        private uint _currentPowerForView;
        private uint _currentLifeForView;
        private uint _currentMaxLifeForView;
        /// <summary>
        /// Spawned by UpdateAuraAbilityPossessionEffect while the card has an aura ability. The
        /// null check there keeps a second copy from being spawned.
        /// </summary>
        private GameObject _auraAbilityPossessionEffect;
        /// <summary>
        /// Filled by ToBeInvisible with the effects it switched off, so ToBeVisible can switch the
        /// same ones back on. ToBeVisible therefore needs ToBeInvisible to have run first.
        /// </summary>
        private Xft.XffectComponent[] _deActivedXffectList;

        /// <summary>
        /// Keyed by StatusAnimationModel.ID. Each entry counts how many starts for that status have
        /// not yet been matched by an end.
        /// </summary>
        private Dictionary<uint, FieldStatusAnimationCounter> _fieldStatusAnimationCounterDictionary = new Dictionary<uint, FieldStatusAnimationCounter>();

        public uint ControllerUserId
        {
            get
            {
                return _controllerUserId;
            }
            set
            {
                _controllerUserId = value;
            }
        }

        public uint FieldIndex
        {
            get
            {
                return _fieldIndex;
            }
            set
            {
                _fieldIndex = value;
            }

        }

        /// <summary>
        /// Exposes the serialized distance to callers; no setter, so only the Inspector changes it.
        /// </summary>
        public Vector2 PreAttackDistance
        {
            get
            {
                return _preAttackDistance;
            }
        }

        public GameObject CardContainerGameObject
        {
            get
            {
                return _cardContainerGameObject;
            }
        }

        public GameObject CardContentsGameObject
        {
            get
            {
                return _cardContentsGameObject;
            }
        }

        /// <summary>
        /// Fetched on first use and cached afterwards.
        /// </summary>
        public FieldCardTouchHandler TouchHandler
        {
            get
            {
                if (_touchHandler == null)
                {
                    _touchHandler = GetComponent<FieldCardTouchHandler>();
                }
                return _touchHandler;
            }
        }

        public Transform CardContainerTransform
        {
            get
            {
                return _cardContainerTransform;
            }
        }

        public Transform CardContentsTransform
        {
            get
            {
                return _cardContentsTransform;
            }
        }

        /// <summary>
        /// Reports this component to ILifeGameComponent users as a unit.
        /// </summary>
        public LifeGameComponentType LifeGameComponentType
        {
            get
            {
                return LifeGameComponentType.Unit;
            }
        }

        /// <summary>
        /// Parent of the skill icon parent, cached on first use. UpdateTriggerIcon shows or hides
        /// this whole group.
        /// </summary>
        private GameObject _SkillIconGrandParentGameObject
        {
            get
            {
                if (_skillIconGrandParentGameObject == null)
                {
                    _skillIconGrandParentGameObject = _skillIconParentTransform.parent.gameObject;
                }
                return _skillIconGrandParentGameObject;
            }
        }

        //====================================================================================================
        // Initialize
        //====================================================================================================

        public void Initialize(uint fieldIndex, bool isControllerTurn)
        {
            // Runs only once. Later calls return at once, so the phase and field index from the
            // first call stay until turn or move events change them.
            if (_isInitialized)
            {
                return;
            }
            _cardContentsAnimationSubscriptions.AddTo(this);

            _currentPhase = isControllerTurn ? Phase.ControllerTurn : Phase.EnemyTurn;
            _fieldIndex = fieldIndex;
            _isInitialized = true;
            _fieldCardBrightFrame = GetComponent<FieldCardBrightFrame>();

            // Each of the three effects below is loaded, spawned under its parent and given a
            // fixed name. The summon and destruction effects sit under the card contents; the
            // waiting effect sits under the waiting object.
            string effectFrontName = "EffectUnitSummonFront";
            GameObject effectFrontPrefab = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "Summon/EffectUnitSummonFront");
            GameObject effectFrontObj = CommonUITools.SpawnPrefab(effectFrontPrefab, CardContentsTransform);
            effectFrontObj.name = effectFrontName;

            string cardDestructionEffectName = "CardDestructionEffect";
            GameObject cardDestructionEffectPrefab = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "Destruction/CardDestructionEffect");
            GameObject cardDestructionEffectObj = CommonUITools.SpawnPrefab(cardDestructionEffectPrefab, CardContentsTransform);
            cardDestructionEffectObj.name = cardDestructionEffectName;

            string effectUnitWaitingXffectName = "EffectUnitWaitingXffect";
            GameObject effectUnitWaitingObj = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "FieldCard/EffectUnitWaitingXffect");
            GameObject effectUnitWaitingXffectPrefab = CommonUITools.SpawnPrefab(effectUnitWaitingObj, _effectUnitWaitingGameObject.transform);
            effectUnitWaitingXffectPrefab.name = effectUnitWaitingXffectName;

            // Marks the shared result done so the first card-content animation request does not
            // wait.
            _cardContentsAnimationResult.Done();
            _cardContentsAnimationSubscriptions.AddTo(this);

            // Handlers PlayAnimation may drive by master-data name. The skill icon handlers
            // spawned later by UpdateTriggerIcon are not in this list.
            _animatorHandlerList = new List<AnimatorHandler>(){
                _cardContentsHandler,
                _cardDeformContentsHandler,
                _attackIconAnimatorHandler,
                _hpIconAnimatorHandler,
                _effectUnitFrameLightlineAnimatorHandler
            };
        }

        //====================================================================================================
        // Touch Events
        //====================================================================================================

        public void OnSelect()
        {
            // No card means nothing to highlight or animate.
            if (!IsCardExist())
            {
                return;
            }
            _fieldCardBrightFrame.OnSelect();
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_028_tap_unit");
            // Only the player's own card that can still attack in the controller's turn shows the
            // targeting pose. Every other tap returns the contents to Default.
            if (_userCard.CanAttack() && _userCard.IsSelfCard && _IsCurrentPhase(Phase.ControllerTurn))
            {
                _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitTargetStart, null);
            }
            else
            {
                _PlayCardContentsAnimation(CardContentsAnimationTrigger.Default, null);
            }
        }

        public void OnDeselect()
        {
            _fieldCardBrightFrame.OnTouchEnd();
            // Picks the pose the card returns to. Between turns it is Default. For an
            // attack-capable card in the controller's turn, an own card goes to UnitActiveStart if
            // it was in UnitActiveEnd, or to UnitTargetEnd unless already at Default, and an
            // opponent card goes to UnitActiveStart. A taunt unit in the enemy turn hovers.
            // Anything else gets Default.
            if (_IsCurrentPhase(Phase.IntermediateTurn))
            {
                _PlayCardContentsAnimation(CardContentsAnimationTrigger.Default, null);
            }
            else if (_userCard.CanAttack() && _IsCurrentPhase(Phase.ControllerTurn))
            {
                if (_userCard.IsSelfCard)
                {
                    if (_cardContentsHandler.IsCurrentAnimation(CardContentsAnimationTrigger.UnitActiveEnd.ToString()))
                    {
                        _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveStart, null);
                    }
                    else if (!_cardContentsHandler.IsCurrentAnimation(CardContentsAnimationTrigger.Default.ToString()))
                    {
                        _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitTargetEnd, null);
                    }
                }
                else
                {
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveStart, null);
                }
            }
            else if (_userCard.HasTaunt() && _IsCurrentPhase(Phase.EnemyTurn))
            {
                _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitHover, null);
            }
            else
            {
                _PlayCardContentsAnimation(CardContentsAnimationTrigger.Default, null);
            }
        }

        //====================================================================================================
        // カードコンテンツのアニメーション
        //
        // コルーチンを使用
        // 待機用のコルーチンの終了後にコールバックを呼び出します
        //====================================================================================================

        public void StartSummonAnimation(Action completeCallback)
        {
            // Touch stays off until the Animator reports the NEXT event, which also completes the
            // summon. No end callback is passed, so later animation requests do not wait for the
            // glow to finish.
            _SetTouchEnabled(false);

            _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitSummonGlow, delegate (string eventName)
            {
                if (eventName == "NEXT")
                {
                    _SetTouchEnabled(true);
                    completeCallback();
                }
            }, null);
        }

        public void StartChangeAnimation(UserCard userCard, Action completeCallback)
        {
            // Swaps in the new card and redraws it with zero deltas, so the shown power and life
            // are the new card's base values that SetUserCard copied in.
            SetUserCard(userCard);
            InitializeCardInfo();
            _effectUnitWaitingGameObject.SetActive(true);
            _fieldCardBrightFrame.HideAttackableSign();
            UpdateAuraAbilityPossessionEffect();
            _PlayCardContentsAnimation(CardContentsAnimationTrigger.Default, null);
            _SetTouchEnabled(false);

            // Waits _changeUnitDuration seconds (0.8 by default) instead of an animation event
            // before touch returns and the caller continues.
            Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(_changeUnitDuration)).Subscribe(delegate (Unit _)
                {
                    _SetTouchEnabled(true);
                    completeCallback();
                }
            );
        }

        public void StartMoveAnimation(FieldCell targetCell, Action completeCallback)
        {
            // Tweens the world position to the target cell's position and reports completion
            // through the tween's OnComplete.
            CachedTransform.DOMove(targetCell.CachedTransform.position, _moveAnimationInterval).OnComplete(delegate
            {
                completeCallback();
            });
        }

        public void StartShakeAnimation(Action completeCallback)
        {
            CachedTransform.DOShakePosition(_shakeAnimationInterval, strength: _shakeStrength, vibrato: _shakeCount).OnComplete(delegate
            {
                completeCallback();
            });
        }

        public void StartDieAnimation(Action nextCallBack, Action completeCallback)
        {
            // Touch, the waiting effect, status effects and the aura effect are all cleared before
            // the destruction animation starts, so none of them outlive the unit.
            _SetTouchEnabled(false);
            _effectUnitWaitingGameObject.SetActive(false);
            _fieldCardBrightFrame.OnDie();
            PlayAllStatusEndEffect();
            DeleteAuraAbilityPossessionEffect();
            // Force mode plus an end callback make the destruction play, and they also make later
            // card-content requests wait until completeCallback has run. The OnNext event fires
            // nextCallBack partway through.
            bool forcePlayMode = true;
            _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitDestruction, delegate (string eventName)
            {
                if (eventName == "OnNext")
                {
                    nextCallBack();
                }
            }
            , () => completeCallback(), forcePlayMode);
        }

        public void StartTauntAnimation(Action completeCallBack)
        {
            // completeCallBack runs when the lightline handler finishes TauntStart. These taunt
            // calls bypass the shared card-content wait.
            _effectUnitFrameLightlineAnimatorHandler.Play(EffectUnitFrameLightlineTrigger.TauntStart.ToString(), () => completeCallBack());
        }

        public void EndTauntAnimation(Action completeCallBack)
        {
            _effectUnitFrameLightlineAnimatorHandler.Play(EffectUnitFrameLightlineTrigger.TauntEnd.ToString(), () => completeCallBack());
        }

        //====================================================================================================
        // フィールド
        //====================================================================================================

        // ターンが始まったとき
        public void OnTurnStart(bool isControllerTurn)
        {
            // The phase is set first because the checks below and later touch and update handlers
            // read it.
            _isControllerTurn = isControllerTurn;
            _currentPhase = _isControllerTurn ? Phase.ControllerTurn : Phase.EnemyTurn;
            if (IsCardExist() && _isControllerTurn)
            {
                // At the start of its controller's turn, a unit without summoning sickness drops
                // the waiting effect. One that can attack also plays the active sound and pose.
                if (!_userCard.IsSummoningSickness)
                {
                    _effectUnitWaitingGameObject.SetActive(false);
                }
                if (_userCard.CanAttack())
                {
                    GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_014_unit_active");
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveStart, null);
                }
            }
            if (_isControllerTurn)
            {
                _fieldCardBrightFrame.OnTurnStart();
            }
            else if (_userCard.HasTaunt())
            {
                _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitHover, null);
            }
        }

        public void OnTurnEnd()
        {
            // Between turns, every turn-specific branch is skipped until OnTurnStart sets a real
            // phase.
            _currentPhase = Phase.IntermediateTurn;
            _PlayCardContentsAnimation(CardContentsAnimationTrigger.Default, null);
            _fieldCardBrightFrame.OnTurnEnd();
            TouchHandler.OnTurnEnd();
        }

        public void OnGameIsOver()
        {
            _PlayCardContentsAnimation(CardContentsAnimationTrigger.Default, null);
            _fieldCardBrightFrame.OnGameIsOver();
            TouchHandler.OnGameIsOver();
        }

        public void OnDead()
        {
            onDead();
        }

        //====================================================================================================
        // 攻撃
        //====================================================================================================

        // 対象として攻撃を受けた
        public void OnTargetedByAttack(AnimatorHandler animatorHandler)
        {
            // The target indicator passed in is moved under this card at its origin. This lets one
            // indicator object be reused on whichever card is being targeted.
            animatorHandler.CachedTransform.SetParent(CachedTransform);
            animatorHandler.CachedGameObject.SetActive(true);
            animatorHandler.CachedTransform.localPosition = Vector3.zero;
            animatorHandler.Play("TargetAttackStart");
        }

        // 対象として攻撃されなくなった
        public void OnNotTargetedByAttack(AnimatorHandler animatorHandler, Action callback)
        {
            // callback runs after TargetAttackEnd finishes, and the indicator is hidden only after
            // callback returns.
            animatorHandler.Play("TargetAttackEnd", delegate ()
            {
                callback();
                animatorHandler.CachedGameObject.SetActive(false);
            });
        }

        // 攻撃可能になった。
        public void OnReadyToAttack()
        {
            _fieldCardBrightFrame.OnReadyToAttack();
        }

        // 攻撃不能になった。
        public void OnNotReadyToAttack()
        {
            _fieldCardBrightFrame.OnNotReadyToAttack();
        }

        // こちらが攻撃をする直前に呼ばれる
        public void OnAttack()
        {
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_029_unit_atk_launch");
            // The attack front effect is turned 180 degrees around Z for cards that are not the
            // player's own, and left unrotated for own cards.
            _effectUnitAttackFrontTransform.localEulerAngles = _userCard.IsSelfCard ? Vector3.zero : new Vector3(0.0f, 0.0f, 180.0f);
            _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitAttackStart, null);
            _fieldCardBrightFrame.OnAttack();
        }

        // こちらが攻撃をした後に呼ばれる
        public void OnAfterAttack()
        {
            _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitAttackEnd, null);
        }

        public void OnSummoned()
        {
            // A freshly summoned unit with summoning sickness shows the waiting effect. The aura
            // effect is synced either way.
            if (_userCard.IsSummoningSickness)
            {
                _effectUnitWaitingGameObject.SetActive(true);
            }
            UpdateAuraAbilityPossessionEffect();
        }

        public void ToBeInvisible()
        {
            // Hides the card by alpha only, so it keeps its place and components. It also switches
            // off every Xffect under the container and remembers them for ToBeVisible.
            CanvasGroup cardCanvasGroup = _cardContainerGameObject.GetComponent<CanvasGroup>();
            cardCanvasGroup.alpha = 0;
            _deActivedXffectList = _cardContainerGameObject.GetComponentsInChildren<Xft.XffectComponent>();
            for (int i = 0; i < _deActivedXffectList.Length; i++)
            {
                Xft.XffectComponent xffect = _deActivedXffectList[i];
                xffect.DeActive();
            }
        }

        public void ToBeVisible()
        {
            CanvasGroup cardCanvasGroup = _cardContainerGameObject.GetComponent<CanvasGroup>();
            cardCanvasGroup.alpha = 1;
            // Walks the list stored by ToBeInvisible; effects destroyed in between come back as
            // null and are skipped.
            for (int i = 0; i < _deActivedXffectList.Length; i++)
            {
                Xft.XffectComponent xffect = _deActivedXffectList[i];
                //_deActivedXffectList配列のXffectComponentは非アクティブ時
                //DestroyWhenNotActiveProject.UseDestroyWhenNotActive.cs内でDestroy()されているためnullの場合がある
                //nullの場合は続行する
                if (xffect == null) continue;
                xffect.Active();
            }
        }

        //====================================================================================================
        // 評価
        //
        // フィールド上の表現は攻撃可否の評価時に変更されます
        //====================================================================================================

        public void OnUpdatePassiveAbility()
        {
            // When the card can attack in the controller's turn, it drops the waiting effect and
            // starts the active pose unless that pose is already looping. The attackable sign is
            // shown only for own cards.
            if (_userCard.CanAttack() && _IsCurrentPhase(Phase.ControllerTurn))
            {
                _effectUnitWaitingGameObject.SetActive(false);
                if (!_cardContentsHandler.IsCurrentAnimation(CardContentsAnimationTrigger.UnitActiveLoop.ToString()))
                {
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveStart, null);
                }
                if (_userCard.IsSelfCard && _IsCurrentPhase(Phase.ControllerTurn))
                {
                    _fieldCardBrightFrame.ShowAttackableSign();
                }
            }
            else if (_IsCurrentPhase(Phase.ControllerTurn))
            {
                _fieldCardBrightFrame.HideAttackableSign();
                // With summoning sickness, the waiting effect comes back and a running active loop
                // ends. A card that still has attacks left but cannot attack ends its active pose.
                // Otherwise the waiting effect is hidden.
                if (_userCard.IsSummoningSickness)
                {
                    _effectUnitWaitingGameObject.SetActive(true);
                    if (_cardContentsHandler.IsCurrentAnimation(CardContentsAnimationTrigger.UnitActiveLoop.ToString()))
                    {
                        _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveEnd, null);
                    }
                }
                else if (_userCard.HasRemainAttackCount())
                {
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveEnd, null);
                }
                else
                {
                    _effectUnitWaitingGameObject.SetActive(false);
                }
            }
            // Abilities may have changed, so the skill icons are refreshed in every phase.
            UpdateTriggerIcon();

        }

        //====================================================================================================
        // 入れ替え
        //====================================================================================================

        public void OnSwapEnd()
        {
            // アニメーションの変更タイミング等の調整や攻撃可能フレームの表示等、アクティブ時と同様に処理しています
            if (_userCard.CanAttack() && _IsCurrentPhase(Phase.ControllerTurn))
            {
                _effectUnitWaitingGameObject.SetActive(false);
                if (!_cardContentsHandler.IsCurrentAnimation(CardContentsAnimationTrigger.UnitActiveLoop.ToString()))
                {
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveStart, null);
                }
                if (_userCard.IsSelfCard && _IsCurrentPhase(Phase.ControllerTurn))
                {
                    _fieldCardBrightFrame.ShowAttackableSign();
                }
            }
            else if (_IsCurrentPhase(Phase.ControllerTurn))
            {
                _fieldCardBrightFrame.HideAttackableSign();
                if (_userCard.IsSummoningSickness)
                {
                    _effectUnitWaitingGameObject.SetActive(true);
                    if (_cardContentsHandler.IsCurrentAnimation(CardContentsAnimationTrigger.UnitActiveLoop.ToString()))
                    {
                        _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveEnd, null);
                    }
                }
                else if (_userCard.HasRemainAttackCount())
                {
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveEnd, null);
                }
                else
                {
                    _effectUnitWaitingGameObject.SetActive(false);
                }

            }
            else
            {
                // Outside the controller's turn, a swapped card always plays UnitActiveEnd. This
                // is the one branch where OnSwapEnd differs from OnUpdatePassiveAbility.
                _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveEnd, null);
            }
        }

        //====================================================================================================
        // カードの詳細
        //====================================================================================================

        public void OnCardDetailPanelShown()
        {
            // Opening the detail panel ends the active pose of an attack-capable card and
            // otherwise resets to Default.
            if (_userCard.CanAttack())
            {
                _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveEnd, null);
            }
            else
            {
                _PlayCardContentsAnimation(CardContentsAnimationTrigger.Default, null);
            }
            _fieldCardBrightFrame.OnCardDetailPanelShown();
        }

        //====================================================================================================
        // ユーザーカード
        //====================================================================================================

        // FieldCardを使い回さなくなったので常にtrueが返る. こちらのmethodは使用しないこと！
        [Obsolete("FieldCardを使い回さなくなったので常にtrueが返る. こちらのmethodは使用しないこと！")]
        public bool IsCardExist()
        {
            // カードが存在することをチェック
            return _userCard != null;
        }

        public UserCard GetUserCard()
        {
            return _userCard;
        }

        public void SetUserCard(UserCard userCard)
        {
            _userCard = userCard;
            // Status effects shown for the previous card are ended before anything else, because
            // the counter dictionary belongs to this view and not to the card.
            PlayAllStatusEndEffect();
            if (_userCard != null)
            {
                // View values restart at base power and toughness, with the maximum life equal to
                // toughness. For example, a base 3/4 card shows 3 and 4, with a maximum of 4,
                // until UpdateCardInfo applies buffs or damage.
                _currentPowerForView = _userCard.CardInfo.Power;
                _currentLifeForView = _userCard.CardInfo.Toughness;
                _currentMaxLifeForView = _userCard.CardInfo.Toughness;

                // 金カードの場合、背景画像を変更する
                if (_userCard.CardInfo.IsGolden)
                {
                    _frameImage.sprite = _frameGoldSprite;
                    _tauntImage1.sprite = _tauntGoldSprite1;
                    _tauntImage2.sprite = _tauntGoldSprite2;
                    _tauntImage3.sprite = _tauntGoldSprite2;
                    _goldenEffectUnitWaintingBgTransform.localScale = _goldenEffectUnitWaintingBgScale;
                }

                // Resyncs the stored controller, so IsMovingAcrossUsers starts from this card's
                // controller.
                _controllerUserId = GetUserCard().ControllerUserId;

            }
            else
            {
                // A null card fires onDead. The display itself is hidden only when _UpdateCardInfo
                // runs.
                OnDead();
            }
        }

        public void InitializeCardInfo()
        {
            // Zero deltas redraw the image and texts without changing the shown numbers.
            _UpdateCardInfo(0, 0);
        }

        public uint GetCurrentLife()
        {
            return _currentLifeForView;
        }

        // UserCard、CardImage、AttackText、LifeTextにカード情報を反映
        public void UpdateCardInfo()
        {
            // The uint difference is cast to int, which in the default unchecked context gives the
            // signed change. For example, current 3 against shown 5 wraps to 4294967294 and casts
            // back to -2.
            int deltaPower = (int)(_userCard.GetCurrentPower() - _currentPowerForView);
            int deltaLife = (int)(_userCard.GetCurrentLife() - _currentLifeForView);
            _UpdateCardInfo(deltaPower, deltaLife);
        }

        public void UpdateMaxLifeByDelta(int delta)
        {
            // A negative delta cast to uint wraps, and the unchecked addition wraps back, so a
            // maximum of 5 with delta -2 becomes 3. The shown life is not clamped here;
            // UpdateLifeTextByDelta clamps against the new maximum on its next call.
            _currentMaxLifeForView += (uint)delta;
        }

        // パワーの値をカード情報を反映せずにアップデートする
        public void UpdatePowerTextByDelta(int delta)
        {
            // Goes through long so a negative delta subtracts, so shown 5 with delta -2 becomes 3.
            // The colour compares the shown value with the card's base power.
            _currentPowerForView = (uint)((long)_currentPowerForView + delta);
            _attackText.text = _currentPowerForView.ToString();
            _attackText.color = CardUtil.GetPowerColor(_currentPowerForView, _userCard.CardInfo.Power);
        }

        // ライフの値をカード情報を反映せずにアップデートする
        public void UpdateLifeTextByDelta(int delta)
        {
            // Clamped to the range 0 to maximum. For example, with life 2 and maximum 5, delta -4
            // gives -2 and shows 0, and delta +6 gives 8 and shows 5.
            int updateLife = (int)_currentLifeForView + delta;
            if (updateLife < 0)
            {
                updateLife = 0;
            }

            if (updateLife > (int)_currentMaxLifeForView)
            {
                updateLife = (int)_currentMaxLifeForView;
            }
            _currentLifeForView = (uint)updateLife;
            UpdateLifeText();
        }

        public void UpdateLifeText()
        {
            _hpText.text = _currentLifeForView.ToString();
            // The colour depends on the shown life, the shown maximum and the card's base
            // toughness.
            _hpText.color = CardUtil.GetLifeColor(_currentLifeForView, _currentMaxLifeForView, _userCard.CardInfo.Toughness);
        }

        // カードアニメーション

        public void PlayDirectAttackHitSound(uint damageValue)
        {
            // Damage 0 to 2 plays the small hit, 3 to 5 the mid hit, and 6 or more the large hit.
            if (damageValue <= 2)
            {
                GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_031_atk_hit_small");
            }
            else if (damageValue <= 5)
            {
                GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_032_atk_hit_mid");
            }
            else
            {
                GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_033_atk_hit_large");
            }
        }

        public void PlayDamageSwingAnimation(uint damage)
        {
            // After the damage swing, a taunt unit in the enemy turn goes back to hovering.
            // Because this is an end callback, later card-content requests wait for the swing to
            // finish.
            Action damageSwingEndCallback = delegate ()
            {
                if (_userCard.HasTaunt() && _IsCurrentPhase(Phase.EnemyTurn))
                {
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitHover, null);
                }
            };
            _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitDamageSwing, damageSwingEndCallback);
        }

        public void PlayPowerChangeAnimation(uint updatedPower)
        {
            // Uses the same wrapped subtraction as UpdateCardInfo. No change returns without
            // touching the text or playing an icon animation.
            int deltaPower = (int)(updatedPower - _currentPowerForView);
            if (deltaPower == 0)
            {
                return;
            }

            UpdatePowerTextByDelta(deltaPower);

            if (deltaPower > 0)
            {
                _attackIconAnimatorHandler.Play(StatusAnimationTrigger.ParameterUp.ToString());
            }
            else
            {
                _attackIconAnimatorHandler.Play(StatusAnimationTrigger.ParameterDown.ToString());
            }
        }

        public void PlayLifeChangeAnimation(uint updatedToughness)
        {
            int deltaLife = (int)(updatedToughness - _currentLifeForView);
            // Unlike power, no change still redraws the life text, so its colour follows a maximum
            // changed through UpdateMaxLifeByDelta.
            if (deltaLife == 0)
            {
                UpdateLifeText();
                return;
            }

            UpdateLifeTextByDelta(deltaLife);

            // The up or down icon follows the sign of the requested change, even when clamping
            // makes the shown change smaller.
            if (deltaLife > 0)
            {
                _hpIconAnimatorHandler.Play(StatusAnimationTrigger.ParameterUp.ToString());
            }
            else
            {
                _hpIconAnimatorHandler.Play(StatusAnimationTrigger.ParameterDown.ToString());
            }
        }

        //====================================================================================================
        // StatusAnimation
        //====================================================================================================

        public bool HasStatusAnimation(StatusAnimationModel statusAnimationModel)
        {
            // True while at least one start for this status ID is unmatched by an end.
            return _fieldStatusAnimationCounterDictionary.ContainsKey(statusAnimationModel.ID);
        }

        public void PlayStartStatusEffect(StatusAnimationModel statusAnimationModel, Action onPlayLoopEffect)
        {
            FieldStatusAnimationCounter fieldStatusAnimationCounter = null;

            // A repeated start for the same ID restarts one shared effect instead of adding
            // another: the old start and loop effects are deleted and the start effect plays
            // again. For example, two starts give Count 2, so one end keeps the effect and the
            // second end removes it.
            if (_fieldStatusAnimationCounterDictionary.ContainsKey(statusAnimationModel.ID))
            {
                fieldStatusAnimationCounter = _fieldStatusAnimationCounterDictionary[statusAnimationModel.ID];
                fieldStatusAnimationCounter.FieldStatusAnimation.DeleteStartEffect();
                fieldStatusAnimationCounter.FieldStatusAnimation.DeleteLoopEffect();
            }
            else
            {
                FieldStatusAnimation fieldStatusAnimation = new FieldStatusAnimation(this, statusAnimationModel);
                fieldStatusAnimationCounter = new FieldStatusAnimationCounter(fieldStatusAnimation);
                _fieldStatusAnimationCounterDictionary[statusAnimationModel.ID] = fieldStatusAnimationCounter;
            }

            // The loop callback is replaced on every start, so the latest caller's callback is the
            // one kept.
            fieldStatusAnimationCounter.FieldStatusAnimation.SetOnPlayLoopEffect(onPlayLoopEffect);

            fieldStatusAnimationCounter.FieldStatusAnimation.PlayStartEffect();
            fieldStatusAnimationCounter.Increment();
        }

        public void PlayEndStatusEffect(StatusAnimationModel statusAnimationModel)
        {
            if (!_fieldStatusAnimationCounterDictionary.ContainsKey(statusAnimationModel.ID))
            {
                return;
            }
            FieldStatusAnimationCounter fieldStatusAnimationCounter = _fieldStatusAnimationCounterDictionary[statusAnimationModel.ID];
            // Ends without a matching entry were already ignored above. The effect ends and its
            // entry is removed only when the count reaches zero.
            fieldStatusAnimationCounter.Decrement();

            if (fieldStatusAnimationCounter.Count == 0)
            {
                fieldStatusAnimationCounter.FieldStatusAnimation.PlayEndEffect();
                _fieldStatusAnimationCounterDictionary.Remove(statusAnimationModel.ID);
            }
        }

        // 全てのstatus効果を終了させエフェクトを停止します。
        // UserCardをフィールドにすでにPlayしているエフェクトに再利用した場合に使用されます
        public void PlayAllStatusEndEffect()
        {
            // Values are copied with ToList before the dictionary is cleared, and every effect
            // ends whatever its count.
            _fieldStatusAnimationCounterDictionary.Values.ToList().ForEach(delegate (FieldStatusAnimationCounter counter)
            {
                counter.FieldStatusAnimation.PlayEndEffect();
            });
            _fieldStatusAnimationCounterDictionary.Clear();
        }

        //====================================================================================================
        // ユーザーカオウンタ
        //====================================================================================================

        public void ShowAttackableSign()
        {
            // The sign appears only when the card can attack; HideAttackableSign hides it
            // unconditionally.
            if (_userCard.CanAttack())
            {
                _fieldCardBrightFrame.ShowAttackableSign();
            }
        }

        public void HideAttackableSign()
        {
            _fieldCardBrightFrame.HideAttackableSign();
        }

        // マスターデータにあるアニメーション名(AnimatorクラスのSetTriggerメソッドの変数に渡すデータ)を指定してAnimationを再生
        public void PlayAnimation(String animationName)
        {
            // Plays the name on every handler in the list that has a state with that name. The
            // list comes from Initialize, and a name that no handler has plays nothing.
            _animatorHandlerList.Where(animatorHandler => animatorHandler.HasState(animationName)).ToList().ForEach(delegate (AnimatorHandler animatorHandler)
            {
                animatorHandler.Play(animationName);
            });
        }

        public void PlayDeathRattyleAbility()
        {
            // Needs UpdateTriggerIcon to have spawned the death rattle icon first. The animator is
            // enabled before Shot is triggered.
            MANA_ASSERT.IsNotNull(_deathRattleAbilityIconAnimatorHandler, ErrorCode.INVALID_METHOD_CALL, "DeathRattleのAnimatorHandlerが見つかりません");
            _deathRattleAbilityIconAnimatorHandler.EnableAnimator(true);
            _deathRattleAbilityIconAnimatorHandler.Play("Shot");
        }

        public void PlayTriggerAbility()
        {
            // Same precondition as PlayDeathRattyleAbility, but for the trigger ability icon.
            MANA_ASSERT.IsNotNull(_triggerAbilityIconAnimatorHandler, ErrorCode.INVALID_METHOD_CALL, "TriggerAbilityのAnimatorHandlerが見つかりません");
            _triggerAbilityIconAnimatorHandler.EnableAnimator(true);
            _triggerAbilityIconAnimatorHandler.Play("Shot");
        }

        public bool HasTriggerIconAbility()
        {
            return _userCard.HasTriggerIconAbility();
        }

        public void UpdateTriggerIcon()
        {
            // Each icon is spawned once from a local prefab when its ability appears and its
            // handler is null. When the ability is gone, only the reference is cleared, so a
            // returning ability spawns a new icon.
            if (_userCard.HasDeathRattle() && _deathRattleAbilityIconAnimatorHandler == null)
            {
                _SkillIconGrandParentGameObject.SetActive(true);
                GameObject deathRattleAbilityIconPrefab = ResourceManager.Instance.LoadFromLocal<GameObject>("Prefabs/BattleScene/FieldCard/DeathRattleAbilityIcon");
                GameObject deathRattleAbilityIconObj = CommonUITools.SpawnPrefab(deathRattleAbilityIconPrefab, _skillIconParentTransform);
                _deathRattleAbilityIconAnimatorHandler = deathRattleAbilityIconObj.GetComponent<AnimatorHandler>();
            }
            else if (!_userCard.HasDeathRattle())
            {
                _deathRattleAbilityIconAnimatorHandler = null;
            }

            if (HasTriggerIconAbility() && _triggerAbilityIconAnimatorHandler == null)
            {
                _SkillIconGrandParentGameObject.SetActive(true);
                GameObject triggerAbilityIconPrefab = ResourceManager.Instance.LoadFromLocal<GameObject>("Prefabs/BattleScene/FieldCard/TriggerAbilityIcon");
                GameObject triggerAbilityIconObj = CommonUITools.SpawnPrefab(triggerAbilityIconPrefab, _skillIconParentTransform);
                _triggerAbilityIconAnimatorHandler = triggerAbilityIconObj.GetComponent<AnimatorHandler>();
            }
            else if (!HasTriggerIconAbility())
            {
                _triggerAbilityIconAnimatorHandler = null;
            }

            // With neither ability, the whole icon group is hidden; spawning either icon above
            // shows it again.
            if (!_userCard.HasDeathRattle() && !HasTriggerIconAbility())
            {
                _SkillIconGrandParentGameObject.SetActive(false);
            }


        }

        public void UpdateAuraAbilityPossessionEffect()
        {
            // Spawns one aura effect under the card contents while the card has an aura ability,
            // and destroys it when the ability is gone.
            if (_userCard.HasAuraAbility() && _auraAbilityPossessionEffect == null)
            {
                GameObject auraAbilityPossessionPrefab = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "FieldCard/AuraAbilityPossession");
                _auraAbilityPossessionEffect = CommonUITools.SpawnPrefab(auraAbilityPossessionPrefab, _cardContentsTransform);
            }
            else if (!_userCard.HasAuraAbility() && _auraAbilityPossessionEffect != null)
            {
                Destroy(_auraAbilityPossessionEffect);
            }
        }

        public void DeleteAuraAbilityPossessionEffect()
        {
            // Used by StartDieAnimation to remove the aura effect regardless of the card's
            // abilities.
            if (_auraAbilityPossessionEffect != null)
            {
                Destroy(_auraAbilityPossessionEffect);
            }
        }

        //====================================================================================================
        // ユーザー間の移動
        //====================================================================================================

        public bool IsMovingAcrossUsers()
        {
            // A null card counts as not moving. Otherwise it is moving when the card's controller
            // differs from the one this view last stored, which OnMovedAcrossUsers then resyncs.
            if (_userCard == null)
            {
                return false;
            }
            return this.ControllerUserId != _userCard.ControllerUserId;
        }

        public void OnMovedAcrossUsers(bool isControllerTurn)
        {
            // Re-applies turn state as if the turn had just started or ended for the new side. The
            // phase and controller are resynced, then the bright frame, touch handler and pose
            // follow whether it is now the controller's turn.
            _isControllerTurn = isControllerTurn;
            _currentPhase = _isControllerTurn ? Phase.ControllerTurn : Phase.EnemyTurn;
            _controllerUserId = GetUserCard().ControllerUserId;

            if (_isControllerTurn)
            {
                _fieldCardBrightFrame.OnTurnStart();
                if (_userCard.CanAttack())
                {
                    GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_014_unit_active");
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitActiveStart, null);
                }
                else
                {
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.Default, null);
                }
            }
            else
            {
                _fieldCardBrightFrame.OnTurnEnd();
                TouchHandler.OnTurnEnd();
                if (_userCard.HasTaunt())
                {
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.UnitHover, null);
                }
                else
                {
                    _PlayCardContentsAnimation(CardContentsAnimationTrigger.Default, null);
                }
            }

            // The waiting effect is set both ways here, because the card may arrive with or
            // without summoning sickness.
            if (_userCard.IsSummoningSickness)
            {
                _effectUnitWaitingGameObject.SetActive(true);
            }
            else
            {
                _effectUnitWaitingGameObject.SetActive(false);
            }
            UpdateAuraAbilityPossessionEffect();
        }

        //====================================================================================================
        // ChoiceMode
        //====================================================================================================

        public void OnEnterChoiceModeNonAppealView()
        {
            // Dims the whole container; touch handling and animations are left unchanged.
            _cardContainerCanvasGroup.alpha = _choiceModeNonAppealAlphaRate;
        }

        public void OnExitChoiceModeNonAppealView()
        {
            _cardContainerCanvasGroup.alpha = 1;
        }

        //====================================================================================================
        // プライベート
        //====================================================================================================

        private bool _IsCurrentPhase(Phase phase)
        {
            return _currentPhase == phase;
        }

        /// <summary>
        /// FieldCardのuserCard必要情報が揃った段階で画像を表示
        /// </summary>
        private void _UpdateCardInfo(int powerDelta, int toughnessDelta)
        {
            // UserCardがnullの場合は、Containerごと表示を削除する。
            if (_userCard == null)
            {
                // A null card hides the whole contents object and skips the image and number
                // updates.
                if (_cardContentsGameObject.activeInHierarchy)
                {
                    _cardContentsGameObject.SetActive(false);
                }
                return;
            }

            // UserCardがnull以外なら表示はONにする。
            if (!_cardContentsGameObject.activeInHierarchy)
            {
                _cardContentsGameObject.SetActive(true);
            }
            // Refreshes the skill icons, makes sure the card's image is in the shared packed
            // texture before pointing the RawImage at it, then applies the deltas to the shown
            // numbers.
            UpdateTriggerIcon();
            GameSingleton<FieldCardPacker>.Instance.AddTexture(_userCard.CardInfo.ImageId);
            GameSingleton<FieldCardPacker>.Instance.SetPackedTexture(_cardImage, _userCard.CardInfo.ImageId);
            UpdatePowerTextByDelta(powerDelta);
            UpdateLifeTextByDelta(toughnessDelta);
        }

        private void _SetTouchEnabled(bool isEnabled)
        {
            // Turning the touch handler component on or off is how touch is blocked during summon,
            // change and death.
            TouchHandler.enabled = isEnabled;
        }

        private void _PlayCardContentsAnimation(CardContentsAnimationTrigger trigger, Action endCallback = null, bool forcePlayMode = false)
        {
            // Overload without an update callback, used for plain pose changes.
            _PlayCardContentsAnimation(trigger, null, endCallback, forcePlayMode);
        }

        private void _PlayCardContentsAnimation(CardContentsAnimationTrigger trigger, Action<String> updateCallback, Action endCallback, bool forcePlayMode = false)
        {
            // Each request starts a coroutine that waits, frame by frame, until the shared result
            // is done, and then plays the trigger. Because the loop rereads the field every frame,
            // a request made while an end-callback animation is running waits for that callback.
            _cardContentsAnimationSubscriptions.Add(Observable.FromCoroutine(() => _WaitCardContentsAnimationEnd()).Subscribe(delegate (Unit _)
            {
                Action triggerCallback = null;
                // Only requests with an end callback block later ones: they swap in an unfinished
                // result and mark it done right after calling endCallback. Requests without one
                // play as soon as the current result is done.
                if (endCallback != null)
                {
                    _cardContentsAnimationResult = new AnimationResult();
                    triggerCallback = delegate ()
                    {
                        endCallback();
                        _cardContentsAnimationResult.Done();
                    };
                }
                // forcePlayMode is passed through to the handler; only StartDieAnimation sets it.
                _cardContentsHandler.Play(trigger.ToString(), updateCallback, triggerCallback, forcePlayMode);
            }));
        }

        private IEnumerator _WaitCardContentsAnimationEnd()
        {
            // Polls once per frame; it ends in the same frame if the result is already done.
            while (!_cardContentsAnimationResult.IsDone)
            {
                yield return null;
            }
        }

        // アニメーションを同時に複数同じ種のアニメーションを再生している場合に、カウンタで管理するための補助クラス
        private class FieldStatusAnimationCounter
        {
            public FieldStatusAnimation FieldStatusAnimation
            {
                get;
                private set;
            }
            public int Count
            {
                get;
                private set;
            }

            /// <summary>
            /// Count starts at 0, and PlayStartStatusEffect increments it right after creating the
            /// counter, so a live entry always starts at 1.
            /// </summary>
            public FieldStatusAnimationCounter(FieldStatusAnimation fieldStatusAnimation)
            {
                this.FieldStatusAnimation = fieldStatusAnimation;
                this.Count = 0;
            }

            public void Increment()
            {
                Count++;
            }

            public void Decrement()
            {
                Count--;
            }
        }

        //
        // ILifeGameComponent インターフェイス
        //

        Transform ILifeGameComponent.CachedTransform
        {
            get
            {
                // Explicit interface members that forward to the GameBehaviour's cached transform
                // and game object.
                return CachedTransform;
            }
        }

        GameObject ILifeGameComponent.CachedGameObject
        {
            get
            {
                return CachedGameObject;
            }
        }
    }
}

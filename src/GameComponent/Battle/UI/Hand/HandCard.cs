/*
 * Shared base for one card in a hand. It holds the card's sequential id, its CardInfo model and
 * the UICard view spawned or adopted under _cardContainerTransform. One of the three Initialize
 * overloads must be called before the getters are used, since they all read _cardInfo. Subclasses
 * fill in every animation and touch behaviour, and they get _InitAdditional as a hook that runs
 * after the view exists. HandGridContainer reads TouchEnabled and IsChoosing to decide which cards
 * it lays out.
 */
using UnityEngine;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using static Mana.Model.Config;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Battle.UI.Hand
{
    public abstract class HandCard : GameBehaviour, IDroppable
    {
        /// <summary>
        /// Shared durations, in seconds, for subclasses to use as defaults; OpponentHandCard uses
        /// _REPOSITION_DURATION when it is passed zero, _SUMMON_MOVE_DURATION and
        /// _SPELL_MOVE_DURATION.
        /// </summary>
        protected const float _REPOSITION_DURATION = 0.15f;
        protected const float _SUMMON_MOVE_DURATION = 0.2f;
        protected const float _SPELL_MOVE_DURATION = 0.14f;
        protected const float _CHOICE_MOVE_DURATION = 0.10f;    // 選択カード拡大演出の移動時間
        protected const float _CHOICE_SCALE_DURATION = 0.10f;   // 選択カード拡大演出のScale変更時間
        protected const float _CHOICE_SCALE_RATE = 0.5f;        // 選択カードの拡大率
        protected const float _DEFAULT_SCALE_RATE = 1f;         // 通常時のスケール

        [SerializeField]
        private GameObject _uiCardPrefab;
        [SerializeField]
        protected Transform _cardContainerTransform;
        [SerializeField]
        protected CanvasGroup _handCardCanvasGroup;

        /// <summary>
        /// Public so they can be tuned per instance; OpponentHandCard uses SpellOffset as a local
        /// target and DrawCurveHeight to raise the midpoint of the draw arc.
        /// </summary>
        public Vector2 DrawOffset = new Vector2(-86f, 200f);
        public Vector2 DrawLimitOffset = new Vector2(-86f, 200f);
        public Vector2 SpellOffset = new Vector2(-216f, 0f);
        public float DrawCurveHeight = 100f;

        protected uint _sequentialCardId;
        protected CardInfo _cardInfo;
        protected UICard _uiCard;

        /// <summary>
        /// Only subclasses can change usability; callers only read it.
        /// </summary>
        public bool IsUsable { get; protected set; }
        public bool IsDrawn { get; set; }
        public bool IsDraggable { get; set; }
        /// <summary>
        /// Kept equal to the transform's sibling index because SetSiblingIndex is the only thing
        /// that sets it.
        /// </summary>
        public int PositionIndex { get; private set; }

        public abstract bool TouchEnabled { get; set; }
        public abstract bool IsChoosing { get; set; }
        /// <summary>
        /// Runs last in every Initialize overload, so the override can rely on _cardInfo and
        /// _uiCard being set.
        /// </summary>
        protected abstract void _InitAdditional(uint cardId);
        public abstract void Reposition(Vector3 position, float rotation, float duration, System.Action callback);
        public abstract void StartChoiceAnimation(Vector3 targetPosition);
        public abstract void EndChoiceAnimation();
        public abstract void StartSummonAnimation(Vector3 targetPosition, System.Action nextSequenceCallback, System.Action completeCallback);
        public abstract void StartSpellAnimation(System.Action completeCallback);
        public abstract void StartDrawAnimation(int index, Vector3 targetPosition, System.Action completeCallback);
        public abstract void StartDrawAndRemoveAnimation(System.Action completeCallback);
        public abstract void StartDrawFromExceptDeckAnimation(int index, Vector3 targetPosition, bool canAddCard, System.Action completeCallback);
        public abstract void StartReturnCardAnimation(int index, Vector3 targetPosition, System.Action completeCallback);

        /// <summary>
        /// Builds CardInfo from the id and spawns a new UICard under the container.
        /// </summary>
        public void Initialize(uint sequentialCardId, uint cardId)
        {
            // The precondition is the same in all overloads: the sequential id must be at least
            // FIRST_ATTACK_USER_START_ID, so a zero or unset id is rejected.
            MANA_ASSERT.Assert(sequentialCardId >= Mana.Model.Config.Card.SequentialID.FIRST_ATTACK_USER_START_ID, ErrorCode.INVALID_PARAMETERS, "sequentialCardIdが設定されていません:" + sequentialCardId);

            _sequentialCardId = sequentialCardId;
            _cardInfo = CardInfo.Create(cardId);
            _uiCard = CommonUITools.SpawnPrefab<UICard>(_uiCardPrefab, _cardContainerTransform, true);
            _uiCard.Initialize(cardId);
            _InitAdditional(cardId);
        }

        public void Initialize(uint sequentialCardId, CardInfo cardInfo)
        {
            MANA_ASSERT.Assert(sequentialCardId >= Mana.Model.Config.Card.SequentialID.FIRST_ATTACK_USER_START_ID, ErrorCode.INVALID_PARAMETERS, "sequentialCardIdが設定されていません:" + sequentialCardId);

            _sequentialCardId = sequentialCardId;
            // Stores the given CardInfo reference rather than creating one from an id.
            _cardInfo = cardInfo;
            _uiCard = CommonUITools.SpawnPrefab<UICard>(_uiCardPrefab, _cardContainerTransform, true);
            _uiCard.Initialize(_cardInfo);
            _InitAdditional(_cardInfo.ID);
        }

        /// <summary>
        /// Adopts an existing UICard view instead of spawning one, and rebuilds CardInfo from that
        /// view's CardId.
        /// </summary>
        public void Initialize(uint sequentialCardId, UICard uiCard)
        {
            MANA_ASSERT.Assert(sequentialCardId >= Mana.Model.Config.Card.SequentialID.FIRST_ATTACK_USER_START_ID, ErrorCode.INVALID_PARAMETERS, "sequentialCardIdが設定されていません:" + sequentialCardId);

            _sequentialCardId = sequentialCardId;
            _cardInfo = CardInfo.Create(uiCard.CardId);
            _uiCard = uiCard;

            // worldPositionStays false keeps the card's local layout under the new parent, and the
            // scale is reset in case the earlier parent scaled it.
            _uiCard.CachedTransform.SetParent(_cardContainerTransform, false);
            _uiCard.CachedTransform.localScale = Vector3.one;
            _InitAdditional(uiCard.CardId);
        }

        public bool IsCreature()
        {
            return _cardInfo.IsCreature();
        }

        public uint GetSequentialId()
        {
            return _sequentialCardId;
        }

        public uint GetCardId()
        {
            return _cardInfo.ID;
        }

        public uint GetCost()
        {
            return _cardInfo.Cost;
        }

        public CardType GetCardType()
        {
            return _cardInfo.CardType;
        }

        public SkillTargetType GetTargetType()
        {
            return _cardInfo.TargetType;
        }

        public CardInfo GetCardInfo()
        {
            return _cardInfo;
        }

        /// <summary>
        /// Changes the draw order and PositionIndex together, so the recorded index matches the
        /// slot HandGridContainer gave the card.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            CachedTransform.SetSiblingIndex(index);
            PositionIndex = index;
        }

        /// <summary>
        /// Default no-op hooks that subclasses override only when they need them.
        /// </summary>
        public virtual void PlayStartAvailableFocusEffect() { }
        public virtual void PlayEndAvailableFocusEffect() { }
        public virtual void StartDestructionCardAnimation(System.Action completeCallback = null) { }

        public virtual void OnTurnEnd() { }

        public virtual void OnOpponentActionTouch() { }
        public virtual void OnOpponentActionDetach() { }
        public virtual void OnOpponentActionDrag() { }

        /// <summary>
        /// Hides by alpha only: the object stays active and blocksRaycasts on the CanvasGroup is
        /// left unchanged.
        /// </summary>
        public void Hide()
        {
            _handCardCanvasGroup.alpha = 0f;
        }
        public void Show()
        {
            _handCardCanvasGroup.alpha = 1f;
        }
    }
}

/*
 * Shows one battle card by spawning a CardCommon child from a prefab on the first Initialize and
 * feeding it the card's data, then reuses that child for later card changes. Animations run
 * through two AnimatorHandlers: the glow handler takes GlowAnimationTrigger names, and the main
 * handler takes the mulligan, use, draw and destruction names. Each enum value's name is passed as
 * the state to play.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Resource;
using System;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI
{
    public class UICard : GameBehaviour
    {
        #region SerializeField

        [SerializeField]
        private AnimatorHandler _cardGlowAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _animatorHandler;
        [SerializeField]
        private CanvasGroup _uiCardCanvasGroup;

        [SerializeField]
        private GameObject _uiCardCommonPrefab;
        [SerializeField]
        private Transform _uiCardCommonContainerTransform;

        #endregion


        //--------------------------------------------------------------------------
        // ENUMERATION
        //--------------------------------------------------------------------------
        public enum DrawAnimationTrigger
        {
            DestructionCard
        };

        /// <summary>
        /// These values are played on the main handler by StartMulliganAnimation.
        /// </summary>
        public enum MulliganAnimationTrigger
        {
            MulliganDefaultLoop,
            MulliganSelectStart,
            MulliganSelectEnd,
            MulliganReplace,
            MulliganReplacedConfirm
        };

        /// <summary>
        /// These values are played on the separate glow handler by StartGlowAnimation.
        /// </summary>
        public enum GlowAnimationTrigger
        {
            SelectStart,
            SelectEnd,
            SelectToActive,
            ActiveStart,
            ActiveEnd,
            MulliganConfirm
        };

        public enum UseAnimationTrigger
        {
            SummonUnit,
            SummonSpell
        };


        //--------------------------------------------------------------------------
        // MONOBEHAVIOUR METHODS
        //--------------------------------------------------------------------------
        private void Awake()
        {
        }

        //--------------------------------------------------------------------------
        // PROPERTIES
        //--------------------------------------------------------------------------
        public uint CardId
        {
            // The private setter means only Initialize and ChangeCard update it.
            get;
            private set;
        }

        //--------------------------------------------------------------------------
        // PUBLIC METHODS
        //--------------------------------------------------------------------------
        public void Initialize(uint cardId)
        {
            // Builds the CardInfo from the id and then takes the same path as the CardInfo
            // overload.
            this.Initialize(CardInfo.Create(cardId));
        }

        public void Initialize(CardInfo cardInfo)
        {
            this.CardId = cardInfo.ID;

            this._cardInfo = cardInfo;

            // The child is spawned only once, so re-initializing swaps the card's data in place
            // instead of adding another child.
            if (this._cardCommon == null)
            {
                this._cardCommon = CommonUITools.SpawnPrefab<CardCommon>(this._uiCardCommonPrefab, this._uiCardCommonContainerTransform, false);
                _cardCommon.name = _uiCardCommonPrefab.name;
            }

            this._cardCommon.SetCard(this._cardInfo, ResourceManager.TextureType.Card, false, true);
        }

        /// <summary>
        /// Uses _cardCommon directly, so Initialize must have run first.
        /// </summary>
        public void ChangeCard(uint cardId)
        {
            this.CardId = cardId;
            this._cardInfo = CardInfo.Create(cardId);
            this._cardCommon.SetCard(this._cardInfo, ResourceManager.TextureType.Card, false, true);
        }

        public void SetDisplay(bool isActive)
        {
            // Changes only the CanvasGroup's alpha, so a hidden card keeps its raycast and
            // interaction settings.
            float alpha = (isActive) ? 1 : 0;
            this._uiCardCanvasGroup.alpha = alpha;
        }

        public void StartMulliganAnimation(MulliganAnimationTrigger trigger, Action<string> updateCallback = null, Action endCallback = null)
        {
            this._animatorHandler.Play(trigger.ToString(), updateCallback, endCallback, false);
        }

        public void StartGlowAnimation(GlowAnimationTrigger trigger, Action endCallback = null)
        {
            this._cardGlowAnimatorHandler.Play(trigger.ToString(), endCallback, false);
        }

        public void StartUseAnimation(UseAnimationTrigger trigger, Action<String> updateCallback, Action endCallback)
        {
            this._animatorHandler.Play(trigger.ToString(), updateCallback, endCallback, false);
        }

        public void StartDrawAnimation(DrawAnimationTrigger trigger, Action<String> updateCallback, Action endCallback)
        {
            this._animatorHandler.Play(trigger.ToString(), updateCallback, endCallback, false);
        }


        /// <summary>
        /// Plays the same DestructionCard state that StartDrawAnimation plays with that trigger,
        /// but with only an end callback.
        /// </summary>
        public void StartDestructionAnimation(Action callback = null) 
        {
            this._animatorHandler.Play(DrawAnimationTrigger.DestructionCard.ToString(), callback, false);
        }

        /// <summary>
        /// The card last passed to Initialize or ChangeCard; CardId mirrors its ID.
        /// </summary>
        private CardInfo _cardInfo;
        private CardCommon _cardCommon;
    }
}

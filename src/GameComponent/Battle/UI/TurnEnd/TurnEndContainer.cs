/*
 * Runs the turn-end button's animations through an AnimatorHandler, choosing a state name from the
 * Trigger enum by whose turn it is and by two flags. SwitchTurnTo resets _isActionable and
 * _isNearyTimeUp at each turn change; OnNotActionable and PlayNearlyTimeUpAnimation then set them.
 * On the player's turn, either order of those two calls ends on ActiveTurnEndForce. Button
 * interactivity is set through the UIGameButton, while the normal and disabled looks go through
 * the PatternButton on the same object.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.TurnEnd
{
    [RequireComponent(typeof(Animator))]
    public class TurnEndContainer : GameBehaviour
    {
        /// <summary>
        /// Names are passed as state names to the AnimatorHandler via ToString.
        /// </summary>
        private enum Trigger
        {
            Default,
            Show,
            ActiveTurnEnd,
            SwitchToEnemy,
            SwitchToEnemyInEffect,
            ForceToEnemy,
            SwitchToPlayer,
            PlayerForceStart,
            EnemyForceStart,
            PlayerTimeUp,
            EnemyTimeUp,
            ActiveTurnEndForce
        }
        

        //--------------------------------------------------------------------------
        // EVENTS
        //--------------------------------------------------------------------------
        public event Action OnButtonClicked = () => { };

        
        #region SerializeField

        [SerializeField]
        private UIGameButton _turnEndButton;

        [SerializeField]
        private Image _turnEndImage1;
        [SerializeField]
        private Image _turnEndImage2;

        [SerializeField]
        private Image _forceTurnEndImage1;
        [SerializeField]
        private Image _forceTurnEndImage2;

        [SerializeField]
        private GameObject _forceCenterCircleDisabled;

        [SerializeField]
        private AnimatorHandler _animatorHandler;

        #endregion


        //--------------------------------------------------------------------------
        // PUBLIC METHODS
        //--------------------------------------------------------------------------
        private PatternButton _TurnEndPatternButton
        {
            // Looks up the PatternButton on the turn-end button's object once and caches it.
            get
            {
                if (null == this._turnEndPatternButton)
                {
                    this._turnEndPatternButton = this._turnEndButton.GetComponent<PatternButton>();
                }
                return this._turnEndPatternButton;
            }
        }

        public void Initialize()
        {
            // Japanese keeps the sprites as placed and leaves _isButtonInitialized false; other
            // languages swap each pair of images.
            if (GameSingleton<LocalizationManager>.Instance.IsJapanese())
            {
                return;
            }

            var turnEndTmpSprite = this._turnEndImage1.sprite;
            var turnEndSprite = this._turnEndImage2.sprite;

            this._turnEndImage1.sprite = turnEndSprite;
            this._turnEndImage2.sprite = turnEndTmpSprite;


            var forceTurnEndTmpSprite = this._forceTurnEndImage1.sprite;
            var forceTurnEndSprite = this._forceTurnEndImage2.sprite;
            this._forceTurnEndImage1.sprite = forceTurnEndSprite;
            this._forceTurnEndImage2.sprite = forceTurnEndTmpSprite;


            // Marking the button initialized makes a later InitEnemyTurnEndButton return false
            // without playing anything.
            this._isButtonInitialized = true;
        }

        public void Show()
        {
            this._animatorHandler.Play(Trigger.Show.ToString(), false);
        }

        public void Hide()
        {
            this._animatorHandler.Play(Trigger.Default.ToString(), false);
        }

        public void SwitchTurnTo(bool isSelfTurn, Action callback = null, bool isTimeUp = false)
        {
            this._isNearyTimeUp = false;
            this._isActionable = true;

            // A turn-end sound held back by SwitchToEnemyInEffect plays here, once, at the next
            // turn switch.
            if (this._isSwitchToEnemyInEffect)
            {
                this._isSwitchToEnemyInEffect = false;
                Common.Sound.GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_022_turn_end");
            }

            this._isButtonInitialized = true;
            this._SwitchTurnEndButton(isSelfTurn, isTimeUp, callback);
        }

        /// <summary>
        /// Plays the enemy-turn state only if neither a non-Japanese Initialize nor SwitchTurnTo
        /// has run yet, and reports whether it did.
        /// </summary>
        public bool InitEnemyTurnEndButton()
        {
            if (!this._isButtonInitialized)
            {
                this._isButtonInitialized = true;
                this._SwitchTurnEndButton(false, false);
                return true;
            }
            return false;
        }

        private void _SwitchTurnEndButton(bool isSelfTurn, bool isTimeUp, Action callback = null)
        {
            if (isSelfTurn)
            {
                this._TurnEndPatternButton.GotoNormalState();
                this._turnEndButton.interactable = true;
                // isTimeUp selects the time-up state named for the opposite side: EnemyTimeUp when
                // switching to the player, PlayerTimeUp when switching to the enemy.
                var trigger = (isTimeUp ? Trigger.EnemyTimeUp : Trigger.SwitchToPlayer);
                this._animatorHandler.Play(trigger.ToString(), callback, false);
            }
            else
            {
                // Only the interactable flag is cleared; the pattern look is left as it was.
                this._turnEndButton.interactable = false;
                var trigger = (isTimeUp ? Trigger.PlayerTimeUp : Trigger.SwitchToEnemy);
                this._animatorHandler.Play(trigger.ToString(), callback, false);
            }
        }

        public void PlayNearlyTimeUpAnimation(bool isSelfTurn)
        {
            this._isNearyTimeUp = true;
            if (isSelfTurn)
            {
                // While still actionable, the forced-start state plays; once actions are done, the
                // forced active turn-end state plays instead.
                if (this._isActionable)
                {
                    this._animatorHandler.Play(Trigger.PlayerForceStart.ToString(), false);
                }
                else
                {
                    this._animatorHandler.Play(Trigger.ActiveTurnEndForce.ToString(), false);
                }
            }
            else
            {
                this._animatorHandler.Play(Trigger.EnemyForceStart.ToString(), false);
            }
        }

        public void OnNotActionable()
        {
            this._isActionable = false;
            // The near-time-up flag keeps the forced look if the warning came first.
            if (this._isNearyTimeUp)
            {
                this._animatorHandler.Play(Trigger.ActiveTurnEndForce.ToString(), false);
            }
            else
            {
                this._animatorHandler.Play(Trigger.ActiveTurnEnd.ToString(), false);
            }
        }

        public void ClickTurnEndButton()
        {
            this.OnButtonClicked();
        }

        public void SwitchToEnemyInEffect(bool isProcessingCommand)
        {
            // While a command is still processing, the button is locked at once and the disabled
            // look waits for the animation's end callback; the turn-end sound is deferred to
            // SwitchTurnTo.
            if (isProcessingCommand)
            {
                this._isSwitchToEnemyInEffect = true;

                this._turnEndButton.interactable = false;
                this._animatorHandler.Play(Trigger.SwitchToEnemyInEffect.ToString(), () =>
                {
                    this._TurnEndPatternButton.GotoDisableState();
                }, false);
            }
            else
            {
                // Otherwise only the disabled look is applied; interactable is left unchanged.
                this._TurnEndPatternButton.GotoDisableState();
            }
        }

        public void SwitchToEnableState()
        {
            // Enable hides the _forceCenterCircleDisabled object; disable shows it.
            this._forceCenterCircleDisabled.SetActive(false);
        }

        public void SwitchToDisableState()
        {
            this._forceCenterCircleDisabled.SetActive(true);
        }

        //--------------------------------------------------------------------------
        // PROPERTYS
        //--------------------------------------------------------------------------
        private PatternButton _turnEndPatternButton;
        private bool _isNearyTimeUp;
        private bool _isSwitchToEnemyInEffect;
        /// <summary>
        /// Starts true, so a near-time-up that arrives before any action plays the forced-start
        /// state.
        /// </summary>
        private bool _isActionable = true;

        private bool _isButtonInitialized;
    }
}

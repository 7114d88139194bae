/*
 * Runs the turn UI for a battle: the turn start animation, the turn end button and the time gauge.
 * It raises OnTurnStart when the self turn's start animation ends, and OnTurnEnd with a time-up
 * flag when the turn ends. OnTurnEnd(false) comes from an unlocked button click once the tutorial
 * callback runs. OnTurnEnd(true) comes from the gauge running out, but only while the turn
 * recorded by the last TurnStart is the self turn. Initialize must run before TurnStart, because
 * TurnStart uses the gauge and container that Initialize sets up.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Background;
using Mana.GameComponent.Battle.UI.TurnEnd;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Tutorial;
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
    public class TurnController : GameBehaviour
    {
        [SerializeField]
        private TurnEndContainer _turnEndContainer;

        [SerializeField]
        private TimeGaugeContainer _timeGauge;

        [SerializeField]
        private BackgroundContainer _backgroudnContainer;

        [SerializeField]
        private Mana.Library.Animation.AnimatorHandler _turnStartAnimatorHandler;

        private enum _turnStartAnimationTrigger
        {
            Default,
        }

        private BattleInfo _battleInfo;
        private BattleUI _battleUI;

        private bool _isSelfTurn;

        /// <summary>
        /// The button starts locked, so clicks are ignored until LockTurnEndButton(false) is
        /// called.
        /// </summary>
        private bool _isButtonLocked = true;

        /// <summary>
        /// Empty default handlers let these events be invoked without a null check.
        /// </summary>
        public event Action OnTurnStart = delegate
            {
            };

        public event Action<bool> OnTurnEnd = delegate(bool isTimeUp)
            {
            };

        public bool IsButtonLocked
        {
            get { return _isButtonLocked; }
        }

        public void Initialize(BattleInfo battleInfo, BattleUI battleUI)
        {
            _battleInfo = battleInfo;
            _battleUI = battleUI;

            _turnEndContainer.OnButtonClicked += delegate
                {
                    // A locked click returns before the sound plays or the tutorial is shown.
                    if (_isButtonLocked)
                    {
                        return;
                    }
                    GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_022_turn_end");
  
                    Debug.LogWarning("Turn end button click was ignored");

                    // OnTurnEnd(false) is raised only from the tutorial callback, so the turn ends
                    // after any tutorial for this trigger has run.
                    _battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleSelfTurnEnd, 0, delegate {
                        OnTurnEnd(false);
                    });
                };

            // Time-up goes through _TurnEndTimeUp, which drops it unless the current turn is the
            // self turn.
            _timeGauge.OnTimeUp += _TurnEndTimeUp;
            _timeGauge.OnNearlyTimeUp += delegate
                {
                    SceneSingleton<BattleSceneController>.Instance.ShowAlert("BATTLE_SCENE_REMAING_TIME_WARNING_MESSAGE");
                    // The near-time-up alert and animation play on either turn. The animation is
                    // told which side is acting.
                    _turnEndContainer.PlayNearlyTimeUpAnimation(_battleInfo.IsSelfTurn());
                };
            _timeGauge.Initialize(battleInfo.InitParam.HasTimeLimit);
            _turnEndContainer.Initialize();
        }

        private void _TurnEndTimeUp()
        {
            // _isSelfTurn is the value set by the last TurnStart.
            if (_isSelfTurn)
            {
                OnTurnEnd(true);
            }
        }

        /// <summary>
        /// The returned AnimationResult completes after the start animation on the self turn, and
        /// right away on the opponent turn.
        /// </summary>
        public AnimationResult TurnStart(bool isSelfTurn)
        {
            var result = new AnimationResult();
            
            _isSelfTurn = isSelfTurn;
            if (isSelfTurn)
            {
                _turnStartAnimatorHandler.CachedGameObject.SetActive(true);
                _turnStartAnimatorHandler.Play(_turnStartAnimationTrigger.Default.ToString(), () =>
                {
                    // The callback switches the button, hides the animator and starts the gauge
                    // before completing the result and raising OnTurnStart.
                    _turnEndContainer.SwitchTurnTo(true);
                    _turnStartAnimatorHandler.CachedGameObject.SetActive(false);
                    this._timeGauge.StartAnimation();
                    result.Done();
                    this.OnTurnStart();
                });
            }
            else
            {
                // On the opponent turn the gauge starts only when InitEnemyTurnEndButton returns
                // true.
                if (_turnEndContainer.InitEnemyTurnEndButton())
                {
                    _timeGauge.StartAnimation();
                }
                result.Done();
            }
            return result;
        }

        public void TurnEnd(bool isSelfTurn, bool isTimeUp)
        {
            // The gauge stops in every case. On the self turn it restarts once the button's switch
            // animation finishes, so it runs through the opponent's turn.
            _timeGauge.StopAnimation();
            if (isSelfTurn)
            {
                _turnEndContainer.SwitchTurnTo(false, delegate
                {
                    _timeGauge.StartAnimation();
                }, isTimeUp);
            }
        }

        public void SwitchToEnemyInEffect(bool isProcessingCommand)
        {
            // The gauge is paused only while a command is being processed, but the container is
            // always told to switch.
            if (isProcessingCommand) {
                _timeGauge.StopAnimation();
            }
            _turnEndContainer.SwitchToEnemyInEffect(isProcessingCommand);
        }

        public void LockTurnEndButton(bool isLocked)
        {
            _isButtonLocked = isLocked;
        }

        public void OnNotActionable()
        {
            // While the tutorial locks turn end, the container's not-actionable state is skipped.
            if (!_battleUI.GetTutorialController().IsTurnEndLock()) {
                _turnEndContainer.OnNotActionable();
            }
        }

        public void Abort()
        {
            _timeGauge.StopAnimation();
            _turnEndContainer.Hide();
        }

        public void SyncTimerGauge(float time)
        {
            _timeGauge.SyncTimerGauge(time);
        }

        public void PlayTimer()
        {
            _timeGauge.Play();
        }

        public void PauseTimer()
        {
            _timeGauge.Pause();
        }

        public void OnChoiceMode(bool state)
        {
            // Choice mode disables the turn end button, and leaving it enables the button again.
            if (state)
            {
                _turnEndContainer.SwitchToDisableState(); 
            }
            else
            {
                _turnEndContainer.SwitchToEnableState();
            }
        }
    }
}

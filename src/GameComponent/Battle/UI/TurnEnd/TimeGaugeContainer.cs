/*
 * Drives the turn time gauge: StartAnimation rotates every gauge transform linearly to the maximum
 * angle over the allotted time, and only the first gauge's tween carries the warning, reset and
 * time-up callbacks. A UniRx interval compares the gauges with wall-clock time since the turn
 * began and jumps lagging tweens forward. Initialize must run before StartAnimation, which does
 * nothing without a time limit. StopAnimation kills the tweens; through the first tween's kill
 * callback, that stops the interval and snaps the gauges back to zero.
 */
using DG.Tweening;
using Mana.Framework.GameComponent;
using Mana.Library.Animation;
using Mana.Model;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.TurnEnd
{
    [RequireComponent(typeof(Animator))]
    public class TimeGaugeContainer : GameBehaviour
    {
        private enum Trigger
        {
            NormalizeTime,
            WarnOfTime
        };

        //--------------------------------------------------------------------------
        // EVENTS
        //--------------------------------------------------------------------------
        public event Action OnTimeUp = () => {};
        public event Action OnNearlyTimeUp = () => {};


        #region SerializeField

        /// <summary>
        /// Index 0 is the gauge whose rotation is read for the warning and the countdown sound.
        /// </summary>
        [SerializeField]
        private List<Transform> _gaugeList;

        #endregion



        //--------------------------------------------------------------------------
        // MONOBEHAVIOUR METHODS
        //--------------------------------------------------------------------------
        public void Awake()
        {
            this._animator = GetComponent<Animator>();
        }


        //--------------------------------------------------------------------------
        // PUBLIC METHODS
        //--------------------------------------------------------------------------
        public void Initialize(bool hasLimitTime)
        {
            this._hasLimitTime = hasLimitTime;
        }

        public void StartAnimation()
        {
            if (!this._hasLimitTime)
            {
                return;
            }
            InitGauge();

            // Tweeners are appended to _tweenerList, which only StopAnimation empties.
            for (var index = 0; index < this._gaugeList.Count; index++)
            {
                var gauge = this._gaugeList[index];
                Tweener tweener;

                // Only the first tween gets callbacks, so the warning, the sounds and the time-up
                // fire once per run rather than once per gauge.
                if (index == 0)
                {
                    tweener = gauge.DOLocalRotate(new Vector3(0, 0, Config.MAX_TIME_BAR_ANGLE), Config.ALLOTTED_TIME, RotateMode.Fast)
                        .OnUpdate(() => { _CheckWarning(); })
                        .OnKill(() => { this._ResetTimer(); })
                        .OnComplete(() => { this._TimeUp(); })
                        .SetEase(Ease.Linear);
                }
                else
                {
                    tweener = gauge.DOLocalRotate(new Vector3(0, 0, Config.MAX_TIME_BAR_ANGLE), Config.ALLOTTED_TIME, RotateMode.Fast)
                        .SetEase(Ease.Linear);
                }

                this._tweenerList.Add(tweener);
            }

            this._SetAdjuster();
        }
        
        private void _SetAdjuster()
        {
            // Each call disposes any earlier subscription before replacing the field.
            this._turnGaugeAdjuster?.Dispose();
            this._turnGaugeAdjuster = Observable.Interval(TimeSpan.FromSeconds(Config.TURN_GAUGE_ADJUST_CHECK_INTERVAL))
                .Subscribe((long _) => _AdjustTurnGauge());
        }

        private void _AdjustTurnGauge()
        {
            if (this._isPause)
            {
                return;
            }

            // Elapsed time comes from the wall clock, so time spent paused still counts; after
            // Play, the next check jumps the gauges ahead by the paused span.
            var elapsed = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime() - this._turnStartTime;
            var realElapsedTime = elapsed.TotalSeconds;
            this._tweenerList.ForEach(tweener =>
            {
                // Corrections only move forward, and only past the threshold: with a threshold of
                // 1 s, a tween at 10 s against a real 11.5 s jumps to 11.5 s and keeps playing,
                // while a real 10.8 s leaves it alone.
                if (realElapsedTime > tweener.Elapsed(true) + Config.TURN_GAUGE_ADJUST_THRESHOLD)
                {
                    tweener.Goto((float)realElapsedTime, true);
                }
            });
        }

        private void InitGauge()
        {
            foreach (var gauge in this._gaugeList)
            {
                gauge.localEulerAngles = Vector3.zero;
            }
            // The first countdown sound is set for when the remaining time rounds up to
            // ALLOTTED_TIME - 1, one second into the turn.
            this._seCallTime = (int)Config.ALLOTTED_TIME - 1;
            this._turnStartTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
        }

        public void StopAnimation()
        {
            foreach (var tweener in this._tweenerList)
            {
                // Killing the first tween runs its OnKill callback, which resets the timer as
                // well.
                tweener.Kill();
            }
            this._tweenerList.Clear();
        }

        public void SyncTimerGauge(float time)
        {
            // A negative time moves the start earlier, so the following check pushes the gauges
            // forward; because corrections never move backward, a positive time only delays later
            // corrections.
            this._turnStartTime = this._turnStartTime.AddSeconds(time);
            this._AdjustTurnGauge();
            this._SetAdjuster();
        }

        public void Play()
        {
            this._isPause = false;
            foreach (var tweener in this._tweenerList)
            {
                tweener.Play();
            }
        }

        public void Pause()
        {
            this._isPause = true;
            foreach (var tweener in this._tweenerList)
            {
                tweener.Pause();
            }
        }

        /// <summary>
        /// Disposes the correction interval on both pause and resume, since the flag is not
        /// checked; only StartAnimation or SyncTimerGauge creates it again.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (this._turnGaugeAdjuster != null)
            {
                this._turnGaugeAdjuster.Dispose();
                this._turnGaugeAdjuster = null;
            }
        }


        //--------------------------------------------------------------------------
        // PRIVATE METHODS
        //--------------------------------------------------------------------------
        private void _ResetTimer()
        {
            if (this._turnGaugeAdjuster != null)
            {
                this._turnGaugeAdjuster.Dispose();
                this._turnGaugeAdjuster = null;
            }

            foreach (var gauge in this._gaugeList)
            {
                gauge.DORotate(Vector3.zero, 0.1f).SetEase(Ease.OutCubic);
            }

            this._isWarning = false;
            // Replaying NormalizeTime clears the warning look, and clearing _isWarning lets the
            // next run warn again.
            AnimatorHandler.EnableAnimator(this._animator, true);
            this._animator.Play(Trigger.NormalizeTime.ToString());
        }

        private void _CheckWarning()
        {
            if (!this._isWarning)
            {
                var gauge = this._gaugeList[0];
                var currentAngle = gauge.localEulerAngles.z;
                if (currentAngle > Config.WARNING_TIME_BAR_ANGLE)
                {
                    this._isWarning = true;
                    AnimatorHandler.EnableAnimator(this._animator, true);
                    this._animator.Play(Trigger.WarnOfTime.ToString());
                    this.OnNearlyTimeUp();
                }
            }

            // Remaining seconds, rounded up, come from the first gauge's angle: with a 60 s
            // allotment and a 360° maximum, an angle of 30° gives ceil(60 × (1 − 30/360)) = 55.
            var second = Mathf.CeilToInt(Config.ALLOTTED_TIME * (1 - this._gaugeList[0].localEulerAngles.z / Config.MAX_TIME_BAR_ANGLE));
            if (this._seCallTime == second)
            {
                // Steps the target down by two, so the tick sounds every other second: with 60 s
                // allotted it plays at 59, 57, 55 and so on, and it switches to the caution cue
                // once the warning has begun.
                this._seCallTime -= 2;
                var cue = "btl_025_timer";
                if (this._isWarning)
                {
                    cue = "btl_025_timer_caution";
                }
                Common.Sound.GameAudioManager.Instance.PlaySE(Common.Sound.GameAudioManager.BankType.SE_Common, cue);
            }
        }

        private void _TimeUp()
        {
            Common.Sound.GameAudioManager.Instance.PlaySE(Common.Sound.GameAudioManager.BankType.SE_Common, "btl_024_timeout");
            this._ResetTimer();
            this.OnTimeUp();
        }



        //--------------------------------------------------------------------------
        // PROPERTYS
        //--------------------------------------------------------------------------
        private List<Tweener> _tweenerList = new List<Tweener>();

        private Animator _animator;
        private bool _hasLimitTime;
        private bool _isWarning;
        /// <summary>
        /// The next remaining-seconds value at which _CheckWarning plays the countdown sound.
        /// </summary>
        private int _seCallTime;

        private DateTime _turnStartTime;
        private IDisposable _turnGaugeAdjuster;

        private float _pausedTime;
        private bool _isPause;
    }
}

/*
 * Counts down the mulligan time using the current time from TimeManager, and updates a number, a
 * rotating gauge and its covers every frame. StartAnimation resets the display and sets an end
 * time Config.MULLIGAN_SECONDS ahead; until then Update does nothing. Once the shown second drops
 * below Config.MULLIGAN_WARNING_SEC, it plays the warning animation and raises OnNearlyTimeUp one
 * time. At zero it stops and raises OnTimeUp. Stop halts the countdown without raising either
 * event.
 */
using Mana.GameComponent.Common.Sound;
using Mana.Framework.GameComponent;
using Mana.Model;
using System;
using System.Collections.Generic;
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Mulligan
{
    /// <summary>
    /// マリガンの残り時間表示
    /// </summary>
    public class MulliganTimerContainer : GameBehaviour
    {
        /// <summary>
        /// トリガー名
        /// </summary>
        private enum _Trigger
        {
            NormalizeTime,
            WarnOfTime,
        }

        // Const
        private static readonly float OFFSET_ANGLE = 90f;
        /// <summary>
        /// This is the number of milliseconds per second, kept as a float so that divisions by it
        /// are not integer divisions.
        /// </summary>
        private static readonly float MSEC_1_SEC = 1000f;

        [SerializeField]
        private Text _timerText;
        [SerializeField]
        private Transform _timerGaugeTransform;
        [SerializeField]
        private List<Transform> _timerCoverList;
        [SerializeField]
        private AnimatorHandler _gaugeAnimatorHandler;

        /// <summary>
        /// This is set by _CheckWarning and cleared by _ResetTimer, and it also chooses the caution
        /// sound.
        /// </summary>
        private bool _isWarning;
        /// <summary>
        /// 次にSEを鳴らす残り秒数
        /// </summary>
        private int _seCallTime;

        private DateTime _startedTime;
        private DateTime _endTime;

        /// <summary>
        /// ゲージ開始フラグ
        /// </summary>
        private bool _started;

        /// <summary>
        /// 0秒になったときに叩くイベント
        /// </summary>
        public event Action OnTimeUp = () => { };

        /// <summary>
        /// 警告が出たときに叩くイベント
        /// </summary>
        public event Action OnNearlyTimeUp = () => { };

        /// <summary>
        /// アニメーション開始
        /// </summary>
        public void StartAnimation()
        {
            _ResetTimer();
            _started = true;

            _startedTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            _endTime = _startedTime.AddSeconds(Config.MULLIGAN_SECONDS);
        }
        
        private void Update()
        {
            if (!_started)
            {
                return;
            }

            DateTime now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            TimeSpan span = _endTime - now;
            // The span's seconds and milliseconds combine into the remaining milliseconds, clamped
            // at 0 once the end time has passed. For example, 4 s 500 ms gives 4500, which rounds
            // up to 5 shown seconds.
            int totalMSec = Math.Max(0, (span.Seconds * (int)MSEC_1_SEC) + span.Milliseconds);
            int currentSec = Mathf.CeilToInt(totalMSec / MSEC_1_SEC);

            // 時間切れ判定
            if (totalMSec == 0)
            {
                // The flag is cleared before OnTimeUp is raised, so later frames return early and
                // the event fires once; this frame still draws 0 and the full gauge.
                _started = false;
                _TimeUp ();
            }

            _UpdateTimerText(currentSec);
            _UpdateTimerGuage(totalMSec);
            _CheckWarning(currentSec);
        }

        private void _UpdateTimerText(int currentTime)
        {
            // Animationの関係でSEとAnimationの再生数設定
            if (_seCallTime == currentTime)
            {
                // The sound plays every other second: first at MULLIGAN_SECONDS - 1, then 2 lower
                // each time it matches the shown second.
                _seCallTime -= 2;
                TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, _isWarning ? "btl_025_timer_caution" : "btl_025_timer");
            }
            _timerText.text = currentTime.ToString();
        }

        private void _UpdateTimerGuage(int restMSec)
        {
            // The angle grows from 0 at full time to MAX_TIME_BAR_ANGLE at zero, and OFFSET_ANGLE
            // is added to it. For example, with half the time left, the angle is half of
            // MAX_TIME_BAR_ANGLE.
            float currentAngleZ = Config.MAX_TIME_BAR_ANGLE - (Config.MAX_TIME_BAR_ANGLE * (restMSec / (Config.MULLIGAN_SECONDS * MSEC_1_SEC)));
            _timerGaugeTransform.rotation = Quaternion.Euler (0f, 0f, (OFFSET_ANGLE + currentAngleZ));
            foreach (var cover in _timerCoverList)
            {
                cover.rotation = Quaternion.Euler (0f, 0f, (OFFSET_ANGLE + currentAngleZ));
            }
        }

        /// <summary>
        /// アニメーションストップ
        /// </summary>
        public void Stop()
        {
            _started = false;
            _ResetTimer();
        }

        private void _ResetTimer()
        {
            // This zeroes the gauge and covers, clears the warning, restores the normal animation
            // and re-arms the sound counter, so a new countdown starts from a known state.
            _timerGaugeTransform.localEulerAngles = Vector3.zero;
            foreach (var cover in _timerCoverList)
            {
                cover.localEulerAngles = Vector3.zero;
            }
            _isWarning = false;

            _gaugeAnimatorHandler.Play(_Trigger.NormalizeTime.ToString());
            _seCallTime = (int)Config.MULLIGAN_SECONDS - 1;
        }

        private void _CheckWarning(int currentTime)
        {
            if (_isWarning)
            {
                return;
            }
            
            // This checks the rounded-up second, so the warning starts on the first frame whose
            // shown value is below the limit.
            if (currentTime < Config.MULLIGAN_WARNING_SEC)
            {
                _isWarning = true;
                _gaugeAnimatorHandler.Play(_Trigger.WarnOfTime.ToString());
                OnNearlyTimeUp();
            }
        }

        private void _TimeUp()
        {
            OnTimeUp();
        }
    }
}

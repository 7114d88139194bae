/*
 * Game-facing sound facade over DeALAudio, run as a singleton. BankType member names double as
 * DeAL bank names through ToString, and voice banks get a language suffix. Every play request
 * starts a coroutine that waits until the bank is registered and available, so the bank must first
 * be requested through LoadBank or the request waits indefinitely. Looping effects are tracked so
 * StopSE can end them, and priority effects are buffered per group and flushed in LateUpdate. One
 * current BGM event is tracked so a new BGM can replace it. Volume changes update one
 * VolumeSettings object and push it to AudioSystem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UniRx;

using TeldaRel;
using DeAL = TeldaRel.DeAL;

using Mana.Framework.Audio;
using Mana.Framework.GameComponent;
using Mana.Model;

namespace Mana.GameComponent.Common.Sound
{
    public class GameAudioManager : Singleton<GameAudioManager>
    {
        /// <summary>
        /// Member names are used as bank names, so renaming a member changes which bank plays.
        /// Unity serializes enum fields such as those in the SE setters by value, so reordering
        /// members shifts what existing inspector settings select.
        /// </summary>
        public enum BankType
        {
            SE_Common,
            SE_Bundle,
            BGM_Bundle,
            BGM_Common,
            SE_Skill,
            VOICE_Common,
            VOICE_100,
            VOICE_200,
            VOICE_300,
            VOICE_400,
            VOICE_500,
            VOICE_600,
        }

        /// <summary>
        /// Holds one buffered request per group key; the highest priority seen since the last flush
        /// wins.
        /// </summary>
        private class SEPriorityGroup
        {
            public BankType bankType;
            public string seName;
            public int priority;

            public SEPriorityGroup(BankType bank, string name, int pri)
            {
                bankType = bank;
                seName = name;
                priority = pri;
            }
        }

        /// <summary>
        /// Holds the event of the BGM started with stopPreviousBGM set. A jingle played without
        /// stopping is not tracked here.
        /// </summary>
        private DeAL.AudioEvent _currentBGM;
        private bool _isBGMPlaying = false;

        private Dictionary<string, Dictionary<string, AudioClip>> _loadedAudioClip =
            new Dictionary<string, Dictionary<string, AudioClip>>();

        private VolumeSettings _currentVolumeSettings;

        private AudioSource _bgmSources;
        private AudioSource[] _seSources = new AudioSource[16];
        
        private Dictionary<string, string[]> _audioClipMap = new Dictionary<string, string[]>()
        {
            {"SE_Bundle", new string[]{ "BundleSound/SE" }},
            {"BGM_Bundle", new string[]{ "BundleSound/BGM/Bundle" }},
            {"SE_Common", new string[]{"AudioSE", "BundleSound/SE" }},
            {"BGM_Common", new string[]{"AudioBGM", "BundleSound/BGM/Bundle"}},
            {"VOICE_Common",new string[]{"Common"}},
            {"VOICE_100", new string[]{"100"}},
            {"VOICE_200", new string[]{"200"}},
            {"VOICE_300", new string[]{"300"}},
            {"VOICE_400", new string[]{"400"}},
            {"VOICE_500", new string[]{"500"}},
            {"VOICE_600", new string[]{"600"}},
        };

        /// <summary>
        /// Loop effects keyed by "bankName_eventName"; playing the same loop twice before stopping
        /// it stops the earlier one and keeps the newer one.
        /// </summary>
        private Dictionary<string, DeAL.AudioEvent> _loopSEAudioEventMap = new Dictionary<string, DeAL.AudioEvent>();
       
        /// <summary>
        /// Keyed by the caller's group key, and emptied in LateUpdate after the stored requests are
        /// played.
        /// </summary>
        private Dictionary<string, SEPriorityGroup> _sePriorityGroupMap = new Dictionary<string, SEPriorityGroup>();

        protected override void Awake()
        {
            base.Awake();
            // Starts every volume at 1 until one of the setters changes it.
            _currentVolumeSettings = new VolumeSettings();
            _currentVolumeSettings.SetParams(1f, 1f, 1f);
        }

        /// <summary>
        /// フレーム終了でPriorityBufferをクリアして新規でPriority内に入れ、比較する.
        /// 終了後にリストをクリアの動きを想定してますが、今動かすのはめんどうなので一括比較方式にします.
        /// </summary>
        private void LateUpdate()
        {
            // 次のフレームで比較するので、再生処理は済んでる
            if (_sePriorityGroupMap.Count > 0)
            {
                // Each stored request plays once as a non-looping effect. PlaySE does not touch
                // this map, so the map stays unchanged during enumeration and is cleared
                // afterwards.
                foreach (var sePriorityGroup in _sePriorityGroupMap.Values)
                {
                    PlaySE(sePriorityGroup.bankType, sePriorityGroup.seName);
                }

                _sePriorityGroupMap.Clear();
            }
        }

        public IObservable<Unit> LoadBank(string bankName)
        {
            // Voice banks load under the same language-specific name that PlayVoice builds. For
            // example, VOICE_100 becomes VOICE_100_JP when the language is Japanese and
            // VOICE_100_EN for any other language.
            if (bankName.Contains("VOICE"))
            {
                bankName = LocalizationManager.Instance.Language == SystemLanguage.Japanese
                    ? bankName + "_JP"
                    : bankName + "_EN";
            }

            // The observable completes once the bank is available and its event name list is
            // ready; it carries no bank or names.
            return LoadBankAndGetEventName(bankName).ToObservable();
        }
        
        public IEnumerator LoadBankAndGetEventName(string bankName)
        {
            DeAL.AudioBank audioBank = null;
            // Waits on DeALAudio's observable through the main-thread dispatcher and keeps the
            // emitted bank for the event-name check below.
            yield return MainThreadDispatcher.StartCoroutine(DeALAudio.Instance.LoadBankAsync(bankName)
                .Do(b =>
                {
                    audioBank = b;
                })
                .ToAwaitableEnumerator());

            var eventNames = audioBank.GetEventNames();
            // Polls each frame until the bank's event name list is ready, then waits one more
            // frame.
            while (!eventNames.IsAvailable)
            {
                yield return null;
            }
            yield return null;
        }

        /// <summary>
        /// Plays the Jingle.
        /// BGMの上に別BGMを再生する.
        /// </summary>
        /// <param name="bankName">音源Bank名.</param>
        /// <param name="soundEventName">再生するサウンド名.</param>
        /// <param name="stopPreviousBGM">前BGMのstop処理ON/OFF</param>
        public void PlayJingle(BankType bankType,
            string soundEventName,
            bool stopPreviousBGM = true)
        {
            // With stopPreviousBGM false the jingle plays over the current BGM without becoming
            // current, so StopCurrentBGM will not end it.
            PlayBGM(bankType, soundEventName, stopPreviousBGM: stopPreviousBGM);
        }

        /// <summary>
        /// Plays the Bgm.
        /// <param name="bankName">音源Bank名.</param>
        /// <param name="soundEventName">再生するサウンド名.</param>
        /// <param name="stopPreviousBGM">前BGMの停止ON/OFF</param>
        /// </summary>
        public void PlayBGM(BankType bankType,
            string soundEventName,
            Action<DeAL.PlayCompletedAudioNotice> finishCallback = null,
            bool stopPreviousBGM = true)
        {
            if (string.IsNullOrEmpty(soundEventName))
            {
                return;
            }
            StartCoroutine(_PlayDeALBGM(bankType.ToString(), soundEventName, finishCallback, stopPreviousBGM));
        }

        /// <summary>
        /// Plays the SE.
        /// </summary>
        /// <param name="bankName">音源Bank名.</param>
        /// <param name="soundEventName">再生するサウンド名.</param>
        /// <param name="isLoop">ループ再生するかどうかのフラグ</param>
        public void PlaySE(BankType bankType, string soundEventName, bool isLoop = false, 
            Action<DeAL.PlayCompletedAudioNotice> finishCallback = null)
        {
            if (string.IsNullOrEmpty(soundEventName))
            {
                return;
            }
            StartCoroutine(_PlayDeALSE(bankType.ToString(), soundEventName, isLoop, finishCallback));
        }

        public void PlaySEWithPriority(BankType bankType, string soundEventName, string groupKey, int priority)
        {
            // The comparison is strict, so a lower priority than the stored one is dropped and an
            // equal or higher one replaces it. For example, group "hit" given 5, then 3, then 5
            // again ignores the 3 and keeps the second 5.
            if (_sePriorityGroupMap.ContainsKey(groupKey) && priority < _sePriorityGroupMap[groupKey].priority)
            {
                return;
            }
            _sePriorityGroupMap[groupKey] = new SEPriorityGroup(bankType, soundEventName, priority);
        }

        /// <summary>
        /// ボイス再生
        /// </summary>
        public void PlayVoice(uint allianceId, string soundEventName, Action<DeAL.PlayCompletedAudioNotice> finishCallback = null)
        {
            // allianceId 3 formats to VOICE_300 and parses to BankType.VOICE_300. An id with no
            // matching member, such as 0 or 7, makes Enum.Parse throw ArgumentException.
            var bankType = (BankType)Enum.Parse(typeof(BankType), string.Format("VOICE_{0}00", allianceId));
            PlayVoice(bankType, soundEventName, finishCallback);
        }

        /// <summary>
        /// ボイス再生
        /// </summary>
        public void PlayVoice(BankType bankType, string soundEventName, Action<DeAL.PlayCompletedAudioNotice> finishCallback = null)
        {
            PlayVoice(bankType.ToString(), soundEventName, finishCallback);
        }

        public void PlayVoice(string bankName, string soundEventName, Action<DeAL.PlayCompletedAudioNotice> finishCallback)
        {
            if (string.IsNullOrEmpty(soundEventName))
            {
                return;
            }
            
            // Unlike PlaySE, this adds the language suffix, matching the name LoadBank gives voice
            // banks.
            bankName = LocalizationManager.Instance.Language == SystemLanguage.Japanese
                    ? bankName + "_JP"
                    : bankName + "_EN";
            StartCoroutine(_PlayDeALSE(bankName, soundEventName, false, finishCallback));
        }

        /// <summary>
        /// Stops the SE.
        /// </summary>
        /// <param name="bankName">音源Bank名.</param>
        /// <param name="soundEventName">再生するサウンド名.</param>
        public void StopSE(BankType bankType, string soundEventName)
        {
            if (string.IsNullOrEmpty(soundEventName))
            {
                return;
            }
            // Built in the same key format that _PlayDeALSE uses, so only looping effects can be
            // stopped here; one-shot effects have no entry.
            var key = bankType.ToString() + "_" + soundEventName; 
            if (_loopSEAudioEventMap.ContainsKey(key))
            {
                var audioEvent = _loopSEAudioEventMap[key];
                // The entry is removed before stopping, so a second StopSE for the same key does
                // nothing.
                _loopSEAudioEventMap.Remove(key);
                StartCoroutine(_StopSE(audioEvent));
            }
        }

        private IEnumerator _StopSE(DeAL.AudioEvent audioEvent)
        {
            // Waits while the event id is still negative, then stops the event.
            while (audioEvent.EventId < 0)
            {
                yield return null;
            }
            audioEvent.Stop();
        }

        /// <summary>
        /// Stops the current BGM.
        /// </summary>
        public void StopCurrentBGM()
        {
            if (_currentBGM != null)
            {
                _currentBGM.Stop();
                _isBGMPlaying = false;
            }
        }

        /// <summary>
        /// サウンドVolume制御
        /// </summary>
        public void SetBgmVolume(float volume)
        {
            // Each setter keeps the other two volumes at their current values and pushes the whole
            // settings object to AudioSystem.
            _currentVolumeSettings.SetParams(volume, _currentVolumeSettings.SeCurrent, _currentVolumeSettings.VoiceCurrent);
            GameSingleton<AudioSystem>.Instance.ApplySetting(_currentVolumeSettings);
        }

        public void SetSeVolume(float volume)
        {
            _currentVolumeSettings.SetParams(_currentVolumeSettings.BgmCurrent, volume, _currentVolumeSettings.VoiceCurrent);
            GameSingleton<AudioSystem>.Instance.ApplySetting(_currentVolumeSettings);
        }

        public void SetVoiceVolume(float volume)
        {
            _currentVolumeSettings.SetParams(_currentVolumeSettings.BgmCurrent, _currentVolumeSettings.SeCurrent, volume);
            GameSingleton<AudioSystem>.Instance.ApplySetting(_currentVolumeSettings);
        }

        private IEnumerator _LoadDeAL(string bankName)
        {
            while (!DeAL.AudioControlManager.IsAudioProjectAvailable)
            {
                yield return null;
            }
            DeALAudio.Instance.LoadBank( bankName );
        }

        private IEnumerator _PlayDeALSE(string bankName, string soundEventName, bool isLoop, Action<DeAL.PlayCompletedAudioNotice> finishCallback = null)
        {
            while (!DeALAudio.Instance.IsBankLoaded(bankName))
            {
                yield return null;
            }

            if (isLoop)
            {
                // Playing a loop whose key is already running stops the older event and stores the
                // new one in its place.
                var key = bankName + "_" + soundEventName;
                var audioEvent = DeALAudio.Instance.Play(bankName, soundEventName, finishCallback);
                DeAL.AudioEvent previousEvent;
                if (_loopSEAudioEventMap.TryGetValue(key, out previousEvent))
                {
                    StartCoroutine(_StopSE(previousEvent));
                }
                _loopSEAudioEventMap[key] = audioEvent;
            }
            else
            {
                DeALAudio.Instance.Play(bankName, soundEventName, finishCallback);
            }
        }

        private IEnumerator _PlayDeALBGM(string bankName, string soundEventName, Action<DeAL.PlayCompletedAudioNotice> finishCallback = null, bool stopPreviousBGM = true)
        {
            while (!DeALAudio.Instance.IsBankLoaded(bankName))
            {
                yield return null;
            }

            // 前と同じのが再生中なら処理しない
            if (_currentBGM != null)
            {
                // A request for the BGM that is already current and still available is ignored, so
                // that track does not restart.
                if (_currentBGM.IsAvailable && _currentBGM.EventName == soundEventName && _currentBGM.BankName == bankName)
                {
                    yield break;
                }
            }

            if (stopPreviousBGM)
            {
                StopCurrentBGM();
            }

            // Without stopPreviousBGM the new event plays alongside the current one, and the
            // current one stays tracked.
            var audioEvent = DeALAudio.Instance.Play(bankName, soundEventName, finishCallback);
            if (stopPreviousBGM)
            {
                _currentBGM = audioEvent;
            }
            _isBGMPlaying = true;
        }

        /// <summary>
        /// True only for the names of the two BGM bank types.
        /// </summary>
        private bool _IsBGM(string bankName)
        {
            if (BankType.BGM_Common.ToString() == bankName)
            {
                return true;
            }

            if (BankType.BGM_Bundle.ToString() == bankName)
            {
                return true;
            }

            return false;
        }

        #region Debug

        [System.Diagnostics.Conditional("DEBUG"),
        System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
        public void DebugToggleBGM()
        {
            if (_isBGMPlaying)
            {
                StopCurrentBGM();
            }
            else
            {
                // Restarts the last tracked BGM event name from the BGM_Common bank.
                PlayBGM(BankType.BGM_Common, _currentBGM.EventName);
            }
        }
        #endregion
    }
}

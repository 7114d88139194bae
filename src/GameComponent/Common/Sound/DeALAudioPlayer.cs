/*
 * Component that keeps a DeAL bank requested for its lifetime and plays one sound event from it.
 * Awake requests the bank through a job that waits for the audio project, and OnDestroy releases
 * it. Changing BankName moves the request from the old bank to the new one, which keeps
 * DeALAudio's load count paired. Play waits until the bank is available, then plays and keeps the
 * returned event for Stop.
 */
using System.Collections;
using UnityEngine;
using Mana.Framework.GameComponent;
using TeldaRel;
using TeldaRel.DeAL;
using TeldaRel.Extension;

namespace Mana.GameComponent.Common.Sound
{
    public class DeALAudioPlayer : GameBehaviour
    {
        /// <summary>
        /// Start時に再生するかどうか.
        /// </summary>
        [SerializeField]
        private bool playOnStart;

        private AudioEvent audioEvent;
        public AudioEvent AudioEvent
        {
            get { return audioEvent; }
        }

        [SerializeField]
        private string bankName = string.Empty;
        public string BankName
        {
            get { return bankName; }
            set
            {
                if( bankName != value )
                {
                    // UnloadBankInternal takes the old name, so it must run before the field is
                    // overwritten. The cached event is cleared because it came from the old bank.
                    UnloadBankInternal( bankName );
                    bankName = value;
                    audioEvent = null;
                    LoadBankInternal( bankName );
                }
            }
        }

        [SerializeField]
        private string soundEventName = string.Empty;
        public string SoundEventName
        {
            get { return soundEventName; }
            set
            {
                if( soundEventName != value )
                {
                    soundEventName = value;
                    // Clearing the cached event means Stop reaches only events played after the
                    // change.
                    audioEvent = null;
                }
            }
        }

        void Awake()
        {
            LoadBankInternal( bankName );
        }
    
        void OnDestroy()
        {
            UnloadBankInternal( bankName );
        }

        void Start()
        {
            if( playOnStart )
            {
                Play();
            }
        }

        private void LoadBankInternal( string bankName )
        {
            if( !string.IsNullOrEmpty (bankName) )
            {
                JobManager.Run( new Job( LoadJob( bankName ), "LoadJob" ) );
            }
        }

        private IEnumerator LoadJob( string bankName )
        {
            while( !AudioControlManager.IsAudioProjectAvailable )
            {
                yield return null;
            }
            DeALAudio.Instance.LoadBank( bankName );
        }

        private void UnloadBankInternal( string bankName )
        {
            // Without a DeALAudio instance the unload is skipped.
            if( !DeALAudio.IsInstanceExist )
            {
                return;
            }

            if( string.IsNullOrEmpty( bankName ) )
            {
                return;
            }
            DeALAudio.Instance.UnloadBank( bankName );
        }

        public void Play()
        {
            // Each call starts another waiting coroutine, so two calls before the bank is ready
            // play the event twice.
            StartCoroutine( "PlayCoroutine" );
        }

        private IEnumerator PlayCoroutine()
        {
            while( !DeALAudio.Instance.IsBankLoaded( bankName ) )
            {
                yield return null;
            }
            audioEvent = DeALAudio.Instance.Play( bankName, soundEventName );
        }

        public void Stop()
        {
            if( audioEvent != null )
            {
                audioEvent.Stop();
            }
        }
    }
}

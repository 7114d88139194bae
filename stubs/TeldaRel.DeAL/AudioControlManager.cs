// Stand-in for the DeAL audio middleware (TeldaRel.DeAL, not rebuilt: nothing is heard): a project of banks and channels; banks load on the next frame, events "play" until the next frame and report completion; channels hold their volume.
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using TeldaRel.Extension;

namespace TeldaRel.DeAL
{
    public enum AudioPartStatus
    {
        Null,
        Loading,
        Loaded,
        Unloaded
    }

    public class PlayCompletedAudioNotice
    {
        public AudioEvent AudioEvent { get; internal set; }
        public bool IsStopped { get; internal set; }
    }

    public class AudioEvent
    {
        private static int s_nextId = 1;

        public int EventId { get; private set; }
        public string EventName { get; private set; }
        public string BankName { get; private set; }
        public bool IsAvailable { get; private set; }

        private readonly Action<PlayCompletedAudioNotice> _finishCallback;

        internal AudioEvent(string bankName, string eventName, Action<PlayCompletedAudioNotice> finishCallback)
        {
            EventId = s_nextId++;
            BankName = bankName;
            EventName = eventName;
            IsAvailable = true;
            _finishCallback = finishCallback;
            AudioControlManager.Played.Add(bankName + "/" + eventName);
            MainThreadDispatcher.StartCoroutine(_PlayToEnd());
        }

        private IEnumerator _PlayToEnd()
        {
            yield return null;
            _Finish(false);
        }

        public void Stop()
        {
            _Finish(true);
        }

        private void _Finish(bool stopped)
        {
            if (!IsAvailable)
            {
                return;
            }
            IsAvailable = false;
            if (_finishCallback != null)
            {
                _finishCallback(new PlayCompletedAudioNotice { AudioEvent = this, IsStopped = stopped });
            }
        }
    }

    public class AudioBank
    {
        public string BankName { get; private set; }
        public AudioPartStatus Status { get; private set; }

        public bool IsAvailable
        {
            get { return Status == AudioPartStatus.Loaded; }
        }

        /// <summary>True once the bank is not on its way anywhere (loaded, unloaded or never asked for).</summary>
        public bool IsEternalStatus
        {
            get { return Status != AudioPartStatus.Loading; }
        }

        internal AudioBank(string bankName)
        {
            BankName = bankName;
        }

        internal void Load()
        {
            if (Status == AudioPartStatus.Loaded || Status == AudioPartStatus.Loading)
            {
                return;
            }
            Status = AudioPartStatus.Loading;
            MainThreadDispatcher.StartCoroutine(_Loaded());
        }

        private IEnumerator _Loaded()
        {
            yield return null;
            if (Status == AudioPartStatus.Loading)
            {
                Status = AudioPartStatus.Loaded;
            }
        }

        public void Unload()
        {
            Status = AudioPartStatus.Unloaded;
        }

        /// <summary>No bank data is here: the events are the ones played from it so far (available at once).</summary>
        public AudioEventNames GetEventNames()
        {
            return new AudioEventNames(_PlayedEventNames());
        }

        private string[] _PlayedEventNames()
        {
            List<string> names = new List<string>();
            foreach (string played in AudioControlManager.Played)
            {
                if (played.StartsWith(BankName + "/"))
                {
                    names.Add(played.Substring(BankName.Length + 1));
                }
            }
            return names.ToArray();
        }

        public AudioEvent PlayEvent(string eventName, Action<PlayCompletedAudioNotice> finishCallback = null)
        {
            if (!IsAvailable)
            {
                return null;
            }
            return new AudioEvent(BankName, eventName, finishCallback);
        }
    }

    public class AudioEventNames
    {
        public string[] Names { get; private set; }

        public bool IsAvailable
        {
            get { return true; }
        }

        internal AudioEventNames(string[] names)
        {
            Names = names;
        }
    }

    public class AudioChannel
    {
        public string ChannelName { get; private set; }
        public float Volume { get; private set; }
        public bool IsAvailable { get; private set; }

        public AudioChannel(string channelName)
        {
            ChannelName = channelName;
            Volume = 1f;
        }

        /// <summary>Runs the channel's initialize jobs; the channel is available once they have run.</summary>
        public void Initialized()
        {
            SerializeJob job = new SerializeJob("Initialize " + ChannelName);
            AddInitializeJob(job);
            job.AddJob(new Job(_SetAvailable(), "SetAvailable"));
            JobManager.Run(job);
        }

        protected virtual void AddInitializeJob(SerializeJob job)
        {
        }

        private IEnumerator _SetAvailable()
        {
            IsAvailable = true;
            yield break;
        }

        public void SetVolume(float volume)
        {
            Volume = volume;
        }
    }

    public class AudioProject
    {
        private readonly Dictionary<string, AudioBank> _banks = new Dictionary<string, AudioBank>();
        private readonly Dictionary<string, AudioChannel> _channels = new Dictionary<string, AudioChannel>();

        public bool IsAvailable
        {
            get { return true; }
        }

        public bool IsEternalStatus
        {
            get { return true; }
        }

        /// <summary>The bank of that name, loading it when it was not loaded.</summary>
        public AudioBank GetBank(string bankName)
        {
            AudioBank bank;
            if (!_banks.TryGetValue(bankName, out bank))
            {
                bank = new AudioBank(bankName);
                _banks[bankName] = bank;
            }
            bank.Load();
            return bank;
        }

        public AudioChannel GetChannel(string channelName)
        {
            AudioChannel channel;
            if (!_channels.TryGetValue(channelName, out channel))
            {
                channel = new AudioChannel(channelName);
                channel.Initialized();
                _channels[channelName] = channel;
            }
            return channel;
        }
    }

    public static class AudioControlManager
    {
        /// <summary>Every event played, as "bank/event", oldest first.</summary>
        public static readonly List<string> Played = new List<string>();

        public static AudioProject AudioProject { get; private set; } = new AudioProject();

        public static bool IsAudioProjectAvailable
        {
            get { return AudioProject != null && AudioProject.IsAvailable; }
        }
    }

    public class DefaultCheckSumAccessor
    {
    }

    /// <summary>Audio files live in the asset bundles here; nothing is extracted to storage.</summary>
    public static class AudioFileProvider
    {
        public static IObservable<bool> IsSaveFilesFromAssetBundleRequired(string rootDirectory, DefaultCheckSumAccessor checkSumAccessor)
        {
            return Observable.Return(false);
        }

        public static IObservable<Unit> SaveFilesFromAssetBundle(string rootDirectory, DefaultCheckSumAccessor checkSumAccessor)
        {
            return Observable.ReturnUnit();
        }
    }
}

using System;
using Mana.Framework.GameComponent;
using UniRx;
using UnityEngine;

namespace Mana.Framework.AssetDownload
{
    /// <summary>
    /// Downloads asset groups for the title and tells how far a download has come.
    /// </summary>
    public class AssetDownloadManager : GameSingleton<AssetDownloadManager>
    {
        /// <summary>
        /// How far the running download has come; Completed once its last bundle is saved.
        /// </summary>
        public struct DownloadCondition
        {
            public ulong TotalDownloadedAssetBundleBytes;
            public ulong TotalAssetBundleBytes;
            public int SavedAssetBundleCount;
            public int TotalAssetBundleCount;
            public bool Completed;
        }

        private const float _REQUIRED_SPACE_RATE = 1.5f;
        private const float _BYTES_PER_MB = 1024f * 1024f;

        private readonly Subject<DownloadCondition> _condition = new Subject<DownloadCondition>();
        private SystemLanguage _language = SystemLanguage.Japanese;

        /// <summary>
        /// The asset version the server offers; the audio and movie savers store it once they are done.
        /// </summary>
        public string SERVER_ASSET_VERSION { get; set; } = Version.Organized;

        public IObservable<DownloadCondition> ConditionAsObservable
        {
            get { return _condition; }
        }

        public void SetLanguage(SystemLanguage language)
        {
            _language = language;
        }

        public IObservable<AssetDownloadCheckResult> IsRequiredDownload(string[] assetGroupStrings)
        {
            // The first answer is the index's: what is missing now. Later ones would report the download.
            return new CheckIsRequiredDownloadService(assetGroupStrings).Execute().Take(1);
        }

        /// <summary>
        /// The disk space the download of the groups needs, in MB (one and a half times its size).
        /// </summary>
        public IObservable<float> GetDownloadSize(string[] assetGroupStrings)
        {
            return new CheckDownloadSizeService(assetGroupStrings).Execute()
                .Select(bytes => bytes * _REQUIRED_SPACE_RATE / _BYTES_PER_MB);
        }

        /// <summary>
        /// Downloads the groups; the condition is reported on each step. Emits once when all are saved.
        /// </summary>
        public IObservable<Unit> StartDownload(string[] assetGroupStrings)
        {
            IProgress<AssetFetchAndSaveService.Progress> progress = new Progress<AssetFetchAndSaveService.Progress>(p =>
            {
                _condition.OnNext(new DownloadCondition
                {
                    TotalDownloadedAssetBundleBytes = p.TotalDownloadedAssetBundleBytes,
                    TotalAssetBundleBytes = p.TotalAssetBundleBytes,
                    SavedAssetBundleCount = p.SavedAssetBundleCount,
                    TotalAssetBundleCount = p.TotalAssetBundleCount,
                    Completed = p.Status == TeldaRel.AssetBundle.AssetProgressStatus.WriteEnd
                });
            });
            return new AssetFetchAndSaveService(assetGroupStrings).Execute(progress).Take(1);
        }

        public IObservable<Unit> SaveAudioFileFromAssetBundle()
        {
            return new SaveAudioFileFromAssetBundleService(_language).Execute();
        }

        public IObservable<Unit> SaveMovieFileFromAssetBundle()
        {
            return new SaveMovieFileFromAssetBundleService(_language).Execute();
        }

        /// <summary>Reports on the caller's thread at once (System.Progress would post elsewhere).</summary>
        private class Progress<T> : IProgress<T>
        {
            private readonly Action<T> _report;

            public Progress(Action<T> report)
            {
                _report = report;
            }

            public void Report(T value)
            {
                _report(value);
            }
        }
    }
}

/*
 * Saves audio files out of asset bundles, first for the shared Sound/ directory and then for the
 * language-specific Sound_<lang>/ directory, each only when the audio provider reports that a save
 * is required. Once both steps have emitted, the server asset version is written to PlayerPrefs if
 * all tutorial steps are complete, and a debug line is logged. Each provider call gets a fresh
 * DefaultCheckSumAccessor.
 */
using UnityEngine;
using UniRx;
using TeldaRel.AssetBundle;
using Mana.Framework.GameComponent;
using AssetBundleType = TeldaRel.AssetBundle.AssetBundleType;
using Mana.GameComponent.Tutorial;
using Mana.Framework.AssetDownload;
using Mana.Model;

namespace Mana.Framework.AssetDownload
{
    /// <summary>
    /// AssetBundle から音声ファイルを保存するサービス
    /// </summary>
    public class SaveAudioFileFromAssetBundleService
    {
        private SystemLanguage _language;

        public SaveAudioFileFromAssetBundleService(SystemLanguage language)
        {
            _language = language;
        }

        private static readonly string RootDirectoryName = "Sound";

        /// <summary>
        /// 音声ファイルを保存する
        /// </summary>
        public IObservable<Unit> Execute()
        {
            var language = LocalizationManager.GetLanguageString(_language);
            var postfix = "_" + language;
            var localizedRootDirectoryName = RootDirectoryName + postfix;

            // Starting from ReturnUnit makes the work run on subscription. Each SelectMany waits
            // for the previous step's emission, so the localized check begins only after the
            // shared save, or its skip, emits.
            return Observable.ReturnUnit()
                .Do(_ => Log.Debug(LogTags.AssetBundleCommon, "[Path] Paths"))
                .SelectMany(_ => TeldaRel.DeAL.AudioFileProvider.IsSaveFilesFromAssetBundleRequired(RootDirectoryName + "/", new TeldaRel.DeAL.DefaultCheckSumAccessor()))
                .SelectMany(a =>
                {
                    if (a)
                    {
                        return TeldaRel.DeAL.AudioFileProvider.SaveFilesFromAssetBundle(RootDirectoryName + "/", new TeldaRel.DeAL.DefaultCheckSumAccessor());
                    }
                    else
                    {
                        // Emitting a Unit when nothing needs saving keeps the chain moving on to
                        // the localized step.
                        return Observable.ReturnUnit();
                    }

                })
                .SelectMany(_ => TeldaRel.DeAL.AudioFileProvider.IsSaveFilesFromAssetBundleRequired(localizedRootDirectoryName + "/", new TeldaRel.DeAL.DefaultCheckSumAccessor()))
                .SelectMany(a =>
                {
                    if (a)
                    {
                        return TeldaRel.DeAL.AudioFileProvider.SaveFilesFromAssetBundle(localizedRootDirectoryName + "/", new TeldaRel.DeAL.DefaultCheckSumAccessor());
                    }
                    else
                    {
                        return Observable.ReturnUnit();
                    }

                }).Do(_ =>
                {
                    // Until every tutorial step is complete, the files are still saved but no
                    // version is recorded, so any version stored earlier stays in PlayerPrefs.
                    if (GameSingleton<TutorialManager>.Instance.IsCompletedAllTutorialStep())
                    {
                        PlayerPrefs.SetString(Config.SAVE_AUDIO_ASSET_VERSION_KEY, GameSingleton<AssetDownloadManager>.Instance.SERVER_ASSET_VERSION);

                    }
                })
                .Do(_ =>
                {
                    Log.Debug(LogTags.AssetBundle, "All Save Finish");
                });
        }
    }
}

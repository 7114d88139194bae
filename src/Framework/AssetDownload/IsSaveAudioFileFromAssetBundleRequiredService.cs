/*
 * Answers whether any audio must be saved out of asset bundles. It asks the audio provider about
 * the shared Sound/ directory and then the language-specific one, and emits the OR of both
 * answers. The two checks run in sequence after subscription, each with a fresh checksum accessor.
 */
using UnityEngine;
using UniRx;
using Mana.Framework.GameComponent;
using TeldaRel.AssetBundle;
using AssetBundleType = TeldaRel.AssetBundle.AssetBundleType;

namespace Mana.Framework.AssetDownload
{
    /// <summary>
    /// AssetBundleから音声ファイルを保存する必要があるかを確認するサービス
    /// </summary>
    public class IsSaveAudioFileFromAssetBundleRequiredService
    {
        private SystemLanguage _language;

        public IsSaveAudioFileFromAssetBundleRequiredService(SystemLanguage language)
        {
            _language = language;
        }

        private static readonly string RootDirectoryName = "Sound";

        /// <summary>
        /// 音声ファイルを保存する必要があるかの確認
        /// </summary>
        /// <returns>必要があるか</returns>
        public IObservable<bool> Execute()
        {
            // If GetLanguageString returned "en", the second check would look under "Sound_en/".
            var language = LocalizationManager.GetLanguageString(_language);
            var postfix = "_" + language;
            var localizedRootDirectoryName = RootDirectoryName + postfix;
            // Both Do steps capture this variable, so a true from either check makes the final
            // answer true.
            var result = false;

            return Observable.ReturnUnit()
                .SelectMany(_ => TeldaRel.DeAL.AudioFileProvider.IsSaveFilesFromAssetBundleRequired(RootDirectoryName + "/", new TeldaRel.DeAL.DefaultCheckSumAccessor()))
                .Do(isRequired =>
                {
                    result |= isRequired;
                })

                .SelectMany(_ => TeldaRel.DeAL.AudioFileProvider.IsSaveFilesFromAssetBundleRequired(localizedRootDirectoryName + "/", new TeldaRel.DeAL.DefaultCheckSumAccessor()))
                .Do(isRequired =>
                {
                    // With |=, a false from this localized check cannot clear a true from the
                    // shared one.
                    result |= isRequired;
                })

                // isOfflienModeは 音声ファイルがダウンロードできるかの判定を行っているが、音声ファイルは、AssetBundleにしか存在しない
                // 上記2行でAssetBundleから音声を保存する必要性がなければ、isOfflineModeと等しい
                // 上記2行で音声を1つでも保存する必要があれば、結果があっているかの確認はしない
                .Select(_ => result);
        }
    }
}

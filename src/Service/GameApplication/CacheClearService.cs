/*
 * Clears the device-side cache. It resets the stored asset versions and deletes every subdirectory
 * of Unity's persistent data and temporary cache folders. Execute wraps the static
 * DeleteDeviceCache in an observable that runs it on subscription and then emits one Unit.
 */
using System;
using System.IO;
using ApplicationVersion;
using Mana.Model;
using PreferenceAccessor;
using UniRx;
using UnityEngine;

namespace Mana.Service.GameApplication
{
    /// <summary>
    /// キャッシュクリアを処理するサービス
    /// </summary>
    public class CacheClearService
    {
        #region コンストラクタ

        /// <summary>
        /// .ctor
        /// </summary>
        public CacheClearService()
        {
        }

        #endregion

        #region publicメソッド

        /// <summary>
        /// キャッシュクリアを開始する
        /// </summary>
        /// <returns>終了通知を返すObservable</returns>
        public IObservable<Unit> Execute()
        {
            // Nothing is deleted until subscription, and each new subscription runs the deletion
            // again.
            return Observable.Defer(() =>
            {
                DeleteDeviceCache();
                return Observable.Return(Unit.Default);
            });
        }

        /// <summary>
        /// 機器依存のキャッシュを削除する
        /// </summary>
        public static void DeleteDeviceCache()
        {
            // 動的生成したファイル
            var persistentDataDirectories = Directory.GetDirectories(Application.persistentDataPath);
            // キャッシュファイル
            var temporaryCacheDirectories = Directory.GetDirectories(Application.temporaryCachePath);

            #region アセットバージョン解放

            var versionChecker = new VersionChecker(new VersionAccessor(), PreferenceAccessor.PreferenceAccessor.Instance);
            // Clears the version info the checker keeps through the version and preference
            // accessors.
            versionChecker.Clear();

            // PlayerPrefsに保存されている音声・ムービーバージョンを解放する
            PlayerPrefs.DeleteKey(Config.SAVE_AUDIO_ASSET_VERSION_KEY);
            PlayerPrefs.DeleteKey(Config.SAVE_MOVIE_ASSET_VERSION_KEY);

            #endregion

            // Only subdirectories are listed and removed, so files lying directly in either root
            // folder are kept.
            foreach (var directory in persistentDataDirectories)
            {
                try
                {
                    // The existence check skips entries that vanished since listing; any failure
                    // is swallowed per directory so the remaining ones are still tried.
                    if (Directory.Exists(directory))
                    {
                        // Passing true deletes the directory with all its contents.
                        Directory.Delete(directory, true);
                    }
                }
                catch (Exception)
                {
                    // 削除できなかったディレクトリは無視する。
                }
            }

            // The same rule applies to the temporary cache directories.
            foreach (var directory in temporaryCacheDirectories)
            {
                try
                {
                    if (Directory.Exists(directory))
                    {
                        Directory.Delete(directory, true);
                    }
                }
                catch (Exception)
                {
                    // 削除できなかったディレクトリは無視する。
                }
            }
        }

        #endregion
    }
}

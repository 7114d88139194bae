/*
 * Writes movie files out of asset bundles, first for the shared "Movie/" directory and then for
 * the language-suffixed one. Each directory is saved only when its own check reports that saving
 * is required; otherwise an immediate Unit stands in so the chain continues. After both steps it
 * stores the server asset version in PlayerPrefs under the movie asset version key. The returned
 * observable emits a single Unit once everything has finished.
 */
using System;
using TeldaRel.MoviePlayer;
using UnityEngine;
using UniRx;
using Mana.Framework.AssetDownload;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Tutorial;
using Mana.Model;
using Mana.Framework;


namespace Mana.Framework.AssetDownload
{
	/// <summary>
	/// AssetBundle から動画ファイルの保存を行うクラス
	/// </summary>
	public class SaveMovieFileFromAssetBundleService
	{
		static readonly string RootDirectoryName = "Movie";

		private SystemLanguage _language;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="language"></param>
		public SaveMovieFileFromAssetBundleService (SystemLanguage language)
		{
			this._language = language;
		}
		
		/// <summary>
		/// 実行
		/// </summary>
		public IObservable<Unit> Execute ()
		{
			// 言語変換
			string languageExtention = "_" + LocalizationManager.GetLanguageString (this._language);
			string localizedRootDirectoryName = RootDirectoryName + languageExtention;

			return Observable.ReturnUnit ()
							 .Do (_ => {})

							 // 日本語部分
							 .SelectMany (_ => MovieFileProvider.IsSaveFilesFromAssetBundleRequired (RootDirectoryName + "/", new DefaultCheckSumAccessor ()))
							 .SelectMany (a => a ? MovieFileProvider.SaveFilesFromAssetBundle (RootDirectoryName + "/", new DefaultCheckSumAccessor ()) : Observable.ReturnUnit ())

							 // 現地言語部分
							 .SelectMany (_ => MovieFileProvider.IsSaveFilesFromAssetBundleRequired (localizedRootDirectoryName + "/", new DefaultCheckSumAccessor ()))
							 .SelectMany (a => a ? MovieFileProvider.SaveFilesFromAssetBundle (localizedRootDirectoryName + "/", new DefaultCheckSumAccessor ()) : Observable.ReturnUnit ())
							 
							 .Do (_ => {
								 // The version is recorded only once every tutorial step is
								 // complete. If Execute finishes during the tutorial, the
								 // previously stored version is left unchanged.
								 if (GameSingleton<TutorialManager>.Instance.IsCompletedAllTutorialStep()) {
									PlayerPrefs.SetString (Config.SAVE_MOVIE_ASSET_VERSION_KEY, GameSingleton<AssetDownloadManager>.Instance.SERVER_ASSET_VERSION);
								 }
							 })
							 .Do (_ => {});
		}
	}
}

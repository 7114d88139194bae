/*
 * Reports whether movie files need to be written out of asset bundles. It checks the shared
 * "Movie/" directory first, then the language-suffixed directory ("Movie_" plus the language
 * string), and ORs the two answers. The returned observable emits true if either check reports
 * true.
 */
using System;
using TeldaRel.MoviePlayer;
using UnityEngine;
using UniRx;

namespace Mana.Framework.AssetDownload
{
	/// <summary>
	/// AssetBundle からの書き出しを行うかを確認するクラス
	/// </summary>
	public class IsSaveMovieFileFromAssetBundleRequiredService
	{
		static readonly string RootDirectoryName = "Movie";
		private SystemLanguage _language;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="language"></param>
		public IsSaveMovieFileFromAssetBundleRequiredService (SystemLanguage language)
		{
			this._language = language;
		}

		/// <summary>
		/// 実行
		/// </summary>
		public IObservable<bool> Execute ()
		{
			string languageExtention = "_" + LocalizationManager.GetLanguageString (this._language);
			string localizedRootDirectoryName = RootDirectoryName + languageExtention;

			// Each Execute call gets its own copy of this flag, captured by the lambdas below.
			// After both checks it holds the OR of the two results, and the final Select emits it
			// rather than only the second check's value.
			bool result = false;

			return Observable.ReturnUnit()
							 .Do (_ => {})
							 // 日本語
							 .SelectMany (_ => MovieFileProvider.IsSaveFilesFromAssetBundleRequired (RootDirectoryName + "/", new DefaultCheckSumAccessor ()))
							 .Do( isRequired => { result |= isRequired; })
							 .SelectMany (_ => MovieFileProvider.IsSaveFilesFromAssetBundleRequired (localizedRootDirectoryName + "/", new DefaultCheckSumAccessor ()))
							 .Do( isRequired => { result |= isRequired; })
							 .Select (isRequired => result);
		}
	}
}

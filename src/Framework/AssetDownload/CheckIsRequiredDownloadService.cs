/*
 * Fetches the index for the configured group patterns and logs each progress notification. It maps
 * each notification to a result whose flag is true when that notification's TotalAssetBundleCount
 * is above zero, and keeps the raw progress alongside.
 */
using UniRx;

namespace Mana.Framework.AssetDownload
{
	/// <summary>
	/// ゲーム立ち上げに必須な、サーバから取得するアセットが存在するか確認するサービス
	/// </summary>
	public class CheckIsRequiredDownloadService
	{
		string[] _targetGroups;

		public CheckIsRequiredDownloadService(string[] targetGroups)
		{
			_targetGroups = targetGroups;
		}

		/// <summary>
		/// 必須なアセットが存在するか確認する
		/// </summary>
		/// <returns>確認結果を保持したインスタンス</returns>
		public IObservable<AssetDownloadCheckResult> Execute()
		{
			// The regex is built and FetchGroupIndex is called when Execute runs, not at
			// subscription. Every notification, not only the first, becomes a result.
			return TeldaRel.AssetBundle.AssetBundleLoader.FetchGroupIndex(AssetGroupResolver.Resolve(_targetGroups))
				.Do(progress => Log.Debug(LogTags.AssetBundleLoader, progress))
				.Select(progress => new AssetDownloadCheckResult(progress.TotalAssetBundleCount > 0, progress));
		}
	}

	public class AssetDownloadCheckResult
	{
		bool _isRequiredDownload;
		TeldaRel.AssetBundle.AssetBundleLoader.AssetProgress _assetProgress;

		public AssetDownloadCheckResult(bool isRequiredDownload, TeldaRel.AssetBundle.AssetBundleLoader.AssetProgress assetProgress)
		{
			_isRequiredDownload = isRequiredDownload;
			_assetProgress = assetProgress;
		}

		public bool IsRequiredDownload
		{
			get { return _isRequiredDownload; }
		}

		public TeldaRel.AssetBundle.AssetBundleLoader.AssetProgress AssetProgress
		{
			get { return _assetProgress; }
		}
	}
}

/*
 * Fetches the asset bundle index for a set of group patterns and forwards every loader progress
 * notification to a caller-supplied IProgress as the service's own Progress value. It passes a
 * Unit to its subscriber for each notification whose status is WriteEnd. AssetGroupResolver joins
 * the patterns given at construction into one regex when the returned observable is subscribed,
 * not when Execute is called.
 */
using System.Linq;
using UniRx;
using TeldaRel.AssetBundle;
using AssetBundleType = TeldaRel.AssetBundle.AssetBundleType;

namespace Mana.Framework.AssetDownload
{
    /// <summary>
    /// アセットバンドル情報を取得・キャッシュへの保存を行うサービス
    /// </summary>
    public class AssetFetchAndSaveService
    {
        public struct Progress
        {
            /// <summary>
            /// The : this() call zero-initializes the struct, which older C# versions require
            /// before auto-property setters may run in a struct constructor. The loader's
            /// SavedBytes, TotalBytes and DownloadedBytes go into the differently named byte
            /// properties.
            /// </summary>
            public Progress(AssetBundleLoader.AssetProgress assetProgress) : this()
            {
                Status = assetProgress.AssetProgressStatus;
                SavedAssetBundleCount = assetProgress.SavedAssetBundleCount;
                TotalAssetBundleCount = assetProgress.TotalAssetBundleCount;
                DownloadProgress = assetProgress.DownloadProgress;
                SavedAssetBundleBytes = assetProgress.SavedBytes;
                TotalAssetBundleBytes = assetProgress.TotalBytes;
                TotalDownloadedAssetBundleBytes = assetProgress.DownloadedBytes;
            }
            
            /// <summary>
            /// ステータスアクセサ
            /// </summary>
            public AssetProgressStatus Status { get; private set; }
            /// <summary>
            /// 保存済み件数アクセサ
            /// </summary>
            public int SavedAssetBundleCount { get; private set; }
            /// <summary>
            /// 総アセットバンドル件数アクセサ
            /// </summary>
            public int TotalAssetBundleCount { get; private set; }
            /// <summary>
            /// 保存済みアセットバンドルバイト数アクセサ
            /// </summary>
            public ulong SavedAssetBundleBytes { get; private set; }
            /// <summary>
            /// 総アセットバンドルバイト数アクセサ
            /// </summary>
            public ulong TotalAssetBundleBytes { get; private set; }
            /// <summary>
            /// DLアセットバンドルバイト数アクセサ
            /// </summary>
            public ulong TotalDownloadedAssetBundleBytes { get; private set; }
            /// <summary>
            /// ダウンロード進捗アクセサ
            /// </summary>
            public float DownloadProgress { get; private set; }
            
        }

        string[] _targetGroups;
        
        public AssetFetchAndSaveService(string[] targetGroups)
        {
            _targetGroups = targetGroups;
        }

        /// <summary>
        /// 指定のグループのアセットバンドルをキャッシュに保存する
        /// </summary>
        /// <param name="progressNorifier">進捗通知コーディネーター</param>
        /// <returns></returns>
        public IObservable<UniRx.Unit> Execute(IProgress<Progress> progressNorifier)
        {
            // Create defers the fetch to subscription time and returns the chain's subscription,
            // so disposing the result unsubscribes from the loader. Reporting happens in Do before
            // Where, so non-final statuses still reach the notifier. A null notifier fails only
            // when the first notification arrives.
            return Observable.Create<UniRx.Unit>(
                observer =>
                {
                    // リソースインデックスをダウンロードします
                    return AssetBundleLoader.FetchGroupIndex(AssetGroupResolver.Resolve(_targetGroups))
                        .Select(assetProgress => new Progress(assetProgress))
                        .Do(progress => progressNorifier.Report(progress))
                        .Where(progress => progress.Status == AssetProgressStatus.WriteEnd)
                        .Select(_ => UniRx.Unit.Default)
                        .Subscribe(observer);
                });
        }
    }
}

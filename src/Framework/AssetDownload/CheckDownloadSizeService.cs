using UniRx;
using Mana.Framework.AssetDownload;
using Mana.Model;
using TeldaRel.AssetBundle;

namespace Mana.Framework.AssetDownload
{
    /// <summary>
    /// 対象グループのアセットの総ファイルサイズを確認するサービス
    /// </summary>
    public class CheckDownloadSizeService
    {
        string[] _targetGroups;

        public CheckDownloadSizeService(string[] targetGroups)
        {
            _targetGroups = targetGroups;
        }

        /// <summary>
        /// 対象グループのアセットの総ファイルサイズを確認する
        /// </summary>
        /// <returns>総ファイルサイズ(byte)</returns>
        public IObservable<ulong> Execute()
        {
            // Defer rebuilds the regex and refetches per subscription; the first notification (the
            // index's) gives the total size, and taking only it ends the fetch before anything is saved.
            return Observable.Defer(() => AssetBundleLoader.FetchGroupIndex(AssetGroupResolver.Resolve(_targetGroups)).Select(progress => progress.TotalBytes).Take(1));
        }
    }
}

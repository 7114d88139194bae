/*
 * Prepares raw assets and keeps the resulting loader in a singleton. Setup creates the crypter and
 * storage immediately, but the downloads run only when the returned observable is subscribed. The
 * chain downloads the index, then every asset it lists, and then builds a RawAssetLoader over the
 * same storage, index and crypter and stores it. Default stays null until that happens.
 */
using TeldaRel;
using TeldaRel.RawAsset;

using UniRx;


namespace Mana {
	public class RawAssetHolder : Singleton<RawAssetHolder> {
		RawAssetLoader loader;
		ICrypter crypter;
		IRawAssetStorage storage;

		public static IObservable<RawAssetLoader> Setup() {
			Instance.crypter = new Crypter(RawAssetSettings.Key);
			Instance.storage = new RawAssetStorage(Instance.crypter);

			var indexDownloader = new RawAssetIndexDownloader(RawAssetSettings.IndexName, RawAssetSettings.VersionJsonName, Instance.crypter);
			return indexDownloader.Download()
				.ObserveOnMainThread()
				.SelectMany( indexResult =>
				{
					// A null BaseUrl passes a null Uri to the downloader instead of failing.
					var downloader = new RawAssetDownloader(indexResult.RawAssetIndex, Instance.storage, Instance.crypter, indexResult.BaseUrl != null ? new System.Uri(indexResult.BaseUrl) : null);
					return downloader.DownloadAll()
					.ObserveOnMainThread()
					.Select(_ => new RawAssetLoader(Instance.storage, indexResult.RawAssetIndex, Instance.crypter));
				})
				.Do(setupedLoader => {
					Instance.loader = setupedLoader;
				});
		}

		public static RawAssetLoader Default { get { return Instance.loader; } }
	}
}

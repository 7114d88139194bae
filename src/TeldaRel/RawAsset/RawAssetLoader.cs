/*
 * Loads one raw asset by name and variant. The index gives the file name, the storage gives its
 * bytes, and the crypter unscrambles them. Each subscription looks the name up and reads the file
 * again.
 */
using UniRx;

namespace TeldaRel.RawAsset
{
	/// <summary>
	/// Reads raw assets that the index lists from the storage.
	/// </summary>
	public class RawAssetLoader
	{
		private readonly IRawAssetStorage storage;
		private readonly RawAssetIndex index;
		private readonly ICrypter crypter;

		public RawAssetLoader(IRawAssetStorage storage, RawAssetIndex index, ICrypter crypter)
		{
			this.storage = storage;
			this.index = index;
			this.crypter = crypter;
		}

		public IObservable<byte[]> LoadAsync(string assetName, string variant)
		{
			return Observable.Defer(() =>
			{
				var fileName = index.GetFileName(assetName, variant);
				if (fileName == null)
				{
					// An asset the index lacks fails with a FileNotFoundException naming its key.
					// For example, name bgm with variant ja is reported as "bgm.ja".
					return Observable.Throw<byte[]>(new System.IO.FileNotFoundException("raw asset not in the index: " + RawAssetIndex.Key(assetName, variant)));
				}
				return Observable.Return(crypter.Decrypt(storage.Read(fileName)));
			});
		}
	}
}

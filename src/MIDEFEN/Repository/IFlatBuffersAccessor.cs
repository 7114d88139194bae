using TeldaRel.RawAsset;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// Read access to a FlatBuffers table, loaded from the raw assets in a language variant.
	/// </summary>
	public interface IFlatBuffersAccessor<TDao, TEntry, TKey> : IDaoAccessor<TDao, TEntry, TKey>
	{
		IObservable<TDao> LoadAsync(RawAssetLoader loader, string variant);
	}
}

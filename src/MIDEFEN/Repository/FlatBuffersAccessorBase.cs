using System.Collections.Generic;
using TeldaRel.RawAsset;
using UniRx;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// Loads a FlatBuffers table from the raw asset named after the table type, and answers lookups from it.
	/// Before it is loaded, lookups find nothing.
	/// </summary>
	public abstract class FlatBuffersAccessorBase<TDao, TEntry, TKey> : IFlatBuffersAccessor<TDao, TEntry, TKey>
		where TDao : class, IFlatbuffersDao<TEntry, TKey>
		where TEntry : class
	{
		public TDao Dao { get; private set; }

		protected abstract TDao Parse(byte[] source);

		public IObservable<TDao> LoadAsync(RawAssetLoader loader, string variant)
		{
			return loader.LoadAsync(typeof(TDao).Name, variant)
				.Select(bytes => Dao = Parse(bytes));
		}

		public void Unload()
		{
			Dao = null;
		}

		public TEntry GetEntry(TKey id)
		{
			return Dao == null ? null : Dao.GetEntry(id);
		}

		public IList<TEntry> GetAllEntries()
		{
			return Dao == null ? new List<TEntry>() : Dao.GetAllEntries();
		}
	}
}

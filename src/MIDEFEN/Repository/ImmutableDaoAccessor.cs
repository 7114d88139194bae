using System.Collections.Generic;
using TeldaRel.Transaction;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// Reads a dictionary master table from the heap, where it is kept under its type's full name.
	/// </summary>
	public class ImmutableDaoAccessor<TDao, TEntry, TKey> : IImmutableDaoAccessor<TDao, TEntry, TKey>
		where TDao : MasterDaoBase<TEntry>
		where TEntry : DaoEntry, new()
	{
		public TDao Dao
		{
			get { return (TDao)HeapManager.Get(typeof(TDao).FullName); }
		}

		public TEntry GetEntry(TKey id)
		{
			var dao = Dao;
			return dao == null ? null : dao.GetEntry(id.ToString()) as TEntry;
		}

		public IList<TEntry> GetAllEntries()
		{
			var dao = Dao;
			return dao == null ? new List<TEntry>() : dao.GetAllEntries();
		}
	}
}

using System.Collections.Generic;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// Read access to the rows of one table by key.
	/// </summary>
	public interface IDaoAccessor<TDao, TEntry, TKey>
	{
		TEntry GetEntry(TKey id);

		IList<TEntry> GetAllEntries();
	}
}

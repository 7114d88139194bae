using System.Collections.Generic;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// A table read from a FlatBuffers buffer.
	/// </summary>
	public interface IFlatbuffersDao<TEntry, TKey>
	{
		TEntry GetEntry(TKey id);

		IList<TEntry> GetAllEntries();
	}
}

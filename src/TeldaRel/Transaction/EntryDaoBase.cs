using System.Collections;
using System.Collections.Generic;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// A table whose rows are all of one type: built from a list of row dictionaries, or from the table's own
	/// dictionary form (key to row dictionary).
	/// </summary>
	public abstract class EntryDaoBase<TEntry> : Dao where TEntry : DaoEntry, new()
	{
		protected EntryDaoBase()
		{
		}

		protected EntryDaoBase(IList list)
		{
			foreach (var item in list)
			{
				AddEntry((IDictionary)item);
			}
		}

		protected EntryDaoBase(IDictionary dict)
		{
			foreach (var value in dict.Values)
			{
				AddEntry((IDictionary)value);
			}
		}

		private void AddEntry(IDictionary dict)
		{
			var entry = new TEntry();
			entry.Init(dict);
			entryDict[entry.DictionaryKey] = entry;
		}

		public List<TEntry> GetAllEntries()
		{
			return Entries<TEntry>();
		}
	}
}

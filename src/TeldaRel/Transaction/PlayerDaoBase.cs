using System.Collections;
using System.Linq;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// A player data table: rows the game inserts, changes and removes, saved to the server through a
	/// StorableDaoTransaction.
	/// </summary>
	public abstract class PlayerDaoBase<TEntry> : MutableDaoBase<TEntry> where TEntry : DaoEntry, new()
	{

		protected PlayerDaoBase()
		{
		}

		protected PlayerDaoBase(IList list) : base(list)
		{
		}

		protected PlayerDaoBase(IDictionary dict) : base(dict)
		{
		}

		/// <summary>
		/// Adds the entry (a new one when null). With isAutoIncrement the entry gets the next free ID (one above
		/// the largest); otherwise it keeps its own.
		/// </summary>
		public TEntry InsertEntry(TEntry entry, bool isAutoIncrement)
		{
			if (entry == null)
			{
				entry = new TEntry();
			}
			if (isAutoIncrement)
			{
				entry.ID = entryDict.Count == 0 ? 1u : entryDict.Values.Max(e => e.ID) + 1;
			}
			entryDict[entry.DictionaryKey] = entry;
			PlayerDaoRemovals.Unmark(entry);
			return entry;
		}

		/// <summary>
		/// Removes the entry; returns it, or null when the table did not hold it (or it is null).
		/// </summary>
		public TEntry RemoveEntry(TEntry entry)
		{
			if (entry == null || !entryDict.ContainsKey(entry.DictionaryKey))
			{
				return null;
			}
			entryDict.Remove(entry.DictionaryKey);
			PlayerDaoRemovals.Mark(entry);
			return entry;
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoEntryContainers
{
	/// <summary>
	/// The entries of one list of an answer.
	/// </summary>
	public class EntryContainer<TEntry> : SakashoResponseBase where TEntry : IResponseEntry, new()
	{
		public EntryContainer()
		{
			EntryList = new List<TEntry>();
		}

		public List<TEntry> EntryList { get; private set; }

		/// <summary>
		/// Reads the entries under key (none when the key is absent).
		/// </summary>
		public void Parse(IDictionary dict, string key)
		{
			if (!dict.Contains(key) || dict[key] == null)
			{
				return;
			}
			foreach (IDictionary item in (IList)dict[key])
			{
				var entry = new TEntry();
				entry.Parse(item);
				EntryList.Add(entry);
			}
		}
	}
}

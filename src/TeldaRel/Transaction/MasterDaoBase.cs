using System.Collections;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// A master table: read-only data sent by the server.
	/// </summary>
	public abstract class MasterDaoBase<TEntry> : EntryDaoBase<TEntry> where TEntry : DaoEntry, new()
	{
		protected MasterDaoBase()
		{
		}

		protected MasterDaoBase(IList list) : base(list)
		{
		}

		protected MasterDaoBase(IDictionary dict) : base(dict)
		{
		}
	}
}

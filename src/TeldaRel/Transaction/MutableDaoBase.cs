using System.Collections;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// A table whose rows the game updates after it was read.
	/// </summary>
	public abstract class MutableDaoBase<TEntry> : EntryDaoBase<TEntry> where TEntry : DaoEntry, new()
	{
		protected MutableDaoBase()
		{
		}

		protected MutableDaoBase(IList list) : base(list)
		{
		}

		protected MutableDaoBase(IDictionary dict) : base(dict)
		{
		}
	}
}

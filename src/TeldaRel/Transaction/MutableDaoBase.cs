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

		/// <summary>
		/// The copy is built again from this table's dictionary form, so it shares no rows with it.
		/// </summary>
		public override Dao CloneRaw()
		{
			return (Dao)System.Activator.CreateInstance(GetType(), ToDict());
		}
	}
}

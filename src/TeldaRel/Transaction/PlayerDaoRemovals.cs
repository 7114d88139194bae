namespace TeldaRel.Transaction
{
	/// <summary>
	/// The player data entries removed from their tables (and not inserted again since), so that a transaction
	/// saves them as removed.
	/// </summary>
	public static class PlayerDaoRemovals
	{
		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<DaoEntry, object> removed =
			new System.Runtime.CompilerServices.ConditionalWeakTable<DaoEntry, object>();

		public static bool IsRemoved(DaoEntry entry)
		{
			object mark;
			return removed.TryGetValue(entry, out mark);
		}

		public static void Mark(DaoEntry entry)
		{
			removed.AddOrUpdate(entry, entry);
		}

		public static void Unmark(DaoEntry entry)
		{
			removed.Remove(entry);
		}
	}
}

using TeldaRel.Transaction;

namespace Mana.Repository
{
	/// <summary>
	/// Inserting and removing entries of the player table.
	/// </summary>
	public abstract partial class PlayerDaoRepositoryBase<TDao, TDaoEntry, TModel>
	{
		/// <summary>
		/// Adds the entry (a new one when null) to the table, numbered after the largest ID when isAutoIncrement.
		/// </summary>
		protected TDaoEntry InsertNewEntry(TDaoEntry entry, bool isAutoIncrement)
		{
			return ((PlayerDaoBase<TDaoEntry>)(object)Dao).InsertEntry(entry, isAutoIncrement);
		}

		/// <summary>
		/// Removes the entry from the table; null when it was not there.
		/// </summary>
		protected TDaoEntry RemoveEntry(TDaoEntry entry)
		{
			return ((PlayerDaoBase<TDaoEntry>)(object)Dao).RemoveEntry(entry);
		}
	}
}

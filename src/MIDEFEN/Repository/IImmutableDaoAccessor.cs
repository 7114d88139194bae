namespace MIDEFEN.Repository
{
	/// <summary>
	/// Read access to a master table that does not change once loaded.
	/// </summary>
	public interface IImmutableDaoAccessor<TDao, TEntry, TKey> : IDaoAccessor<TDao, TEntry, TKey>
	{
	}
}

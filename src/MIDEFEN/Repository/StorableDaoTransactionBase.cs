namespace MIDEFEN.Repository
{
	/// <summary>
	/// What every player data transaction shares: once IsBlock is set (a cheat was detected), no transaction saves.
	/// </summary>
	public abstract class StorableDaoTransactionBase
	{
		public static bool IsBlock = false;
	}
}

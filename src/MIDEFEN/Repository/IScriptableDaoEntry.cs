namespace MIDEFEN.Repository
{
	/// <summary>
	/// A row of a table kept in a Unity asset, keyed by TKey.
	/// </summary>
	public interface IScriptableDaoEntry<TKey>
	{
	}
}

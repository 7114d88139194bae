namespace MIDEFEN.Repository
{
	/// <summary>
	/// A table kept in a Unity asset (a ScriptableObject) instead of a downloaded buffer.
	/// </summary>
	public interface IScriptableDao<TEntry, TKey>
	{
		TEntry GetEntry(TKey id);
	}
}

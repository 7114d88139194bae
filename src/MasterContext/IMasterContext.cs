namespace Mana.MasterContext
{
	/// <summary>
	/// A set of master tables.
	/// </summary>
	public interface IMasterContext
	{
	}
}

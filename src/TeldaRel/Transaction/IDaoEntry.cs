namespace TeldaRel.Transaction
{
	/// <summary>
	/// A row of a table, identified by its ID in string form.
	/// </summary>
	public interface IDaoEntry
	{
		string IDAsString { get; }
	}
}

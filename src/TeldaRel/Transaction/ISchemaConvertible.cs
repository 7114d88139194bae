namespace TeldaRel.Transaction
{
	/// <summary>
	/// A row that can convert a dictionary written under an older data schema before it is read.
	/// </summary>
	public interface ISchemaConvertible
	{
		void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict);
	}
}

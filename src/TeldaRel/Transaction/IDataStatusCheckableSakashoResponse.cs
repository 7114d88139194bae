namespace TeldaRel.Transaction
{
	/// <summary>
	/// An answer that carries the server's data status.
	/// </summary>
	public interface IDataStatusCheckableSakashoResponse
	{
		int DataStatus { get; set; }
	}
}

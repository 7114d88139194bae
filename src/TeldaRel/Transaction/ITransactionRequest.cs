namespace TeldaRel.Transaction
{
	/// <summary>
	/// A request that TransactionManager runs one at a time; Completed is called when it has its answer.
	/// </summary>
	public interface ITransactionRequest
	{
		void Start(System.Action completed);
	}
}

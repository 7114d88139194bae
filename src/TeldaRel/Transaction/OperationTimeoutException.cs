namespace TeldaRel.Transaction
{
	/// <summary>
	/// A request that got no answer in time.
	/// </summary>
	public class OperationTimeoutException : System.Exception
	{
		public OperationTimeoutException(string message) : base(message)
		{
		}
	}
}

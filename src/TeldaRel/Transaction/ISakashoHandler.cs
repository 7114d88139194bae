namespace TeldaRel.Transaction
{
	/// <summary>
	/// Receives the answer of one Sakasho call: the JSON text on success, the error otherwise.
	/// </summary>
	public interface ISakashoHandler
	{
		void OnSuccess(string json);

		void OnError(SakashoError error);
	}
}

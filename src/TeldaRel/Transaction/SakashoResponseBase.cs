namespace TeldaRel.Transaction
{
	/// <summary>
	/// Base of the parsed answer of a Sakasho request.
	/// </summary>
	public abstract class SakashoResponseBase
	{
	}
}

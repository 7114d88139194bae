using System.Collections;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// A handler that passes the answer on as the parsed JSON object, or the error as a SakashoException.
	/// </summary>
	public interface ISakashoSubject : ISakashoHandler
	{
		IObservable<IDictionary> AsObservable();
	}
}

/*
 * Reads a login bonus's id and name from server parameters.
 */
using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// A login bonus the server runs.
	/// </summary>
	public class LoginBonus : IResponseEntry
	{
		public int ID { get; private set; }
		public string Name { get; private set; }

		public void Parse(IDictionary parameters)
		{
			// A missing key or non-integer id throws rather than defaulting.
			ID = int.Parse(parameters["id"].ToString());
			Name = parameters["name"].ToString();
		}
	}
}

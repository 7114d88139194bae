using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// One login bonus after today's login was counted: its new count.
	/// </summary>
	public class IncrementLoginCountResult : IResponseEntry
	{
		public int ID { get; private set; }
		public int Count { get; private set; }

		public void Parse(IDictionary parameters)
		{
			ID = int.Parse(parameters["id"].ToString());
			Count = int.Parse(parameters["count"].ToString());
		}
	}
}

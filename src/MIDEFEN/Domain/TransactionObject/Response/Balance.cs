using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// The player's balance of one virtual currency: the total and how much of it is free or paid.
	/// </summary>
	public class Balance : IResponseEntry
	{
		public int CurrencyId { get; private set; }
		public string CurrencyName { get; private set; }
		public int Total { get; private set; }
		public int Free { get; private set; }
		public int Paid { get; private set; }

		public void Parse(IDictionary parameters)
		{
			CurrencyId = int.Parse(parameters["currency_id"].ToString());
			CurrencyName = parameters.Contains("currency_name") ? parameters["currency_name"].ToString() : string.Empty;
			Total = int.Parse(parameters["total"].ToString());
			Free = parameters.Contains("free") ? int.Parse(parameters["free"].ToString()) : Total;
			Paid = parameters.Contains("paid") ? int.Parse(parameters["paid"].ToString()) : 0;
		}
	}
}

using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoRecover
{
	/// <summary>
	/// One interrupted purchase finished by a recovery: the answer the purchase would have had.
	/// </summary>
	public class RecoverSuccess : IResponseEntry
	{
		public SakashoPurchase.PurchaseResult Response { get; private set; }

		public void Parse(IDictionary parameters)
		{
			Response = new SakashoPurchase.PurchaseResult();
			var response = parameters["response"] as IDictionary;
			if (response != null)
			{
				Response.BalancesContainer.Parse(response, "balances");
				Response.InventoriesContainer.Parse(response, "inventories");
			}
		}
	}
}

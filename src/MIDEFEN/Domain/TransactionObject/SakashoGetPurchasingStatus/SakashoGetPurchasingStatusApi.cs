using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoGetPurchasingStatus
{
	/// <summary>
	/// Asks whether a store purchase of the player waits for recovery.
	/// </summary>
	public class SakashoGetPurchasingStatusApi : ObservableSakashoApiBase<PurchasingStatus>
	{
		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoInAppPurchase.GetPurchasingStatus(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override PurchasingStatus Parse(IDictionary dict)
		{
			return new PurchasingStatus(bool.Parse(dict["aborted_transaction_exists"].ToString()));
		}
	}
}

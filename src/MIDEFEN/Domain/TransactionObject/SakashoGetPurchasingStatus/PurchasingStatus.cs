using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoGetPurchasingStatus
{
	/// <summary>
	/// Whether a store purchase of the player was interrupted and waits for recovery.
	/// </summary>
	public class PurchasingStatus : SakashoResponseBase
	{
		public PurchasingStatus(bool abortedTransactionExists)
		{
			AbortedTransactionExists = abortedTransactionExists;
		}

		public bool AbortedTransactionExists { get; private set; }
	}
}

using System.Collections;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Buys a product with its virtual currency; the answer holds the new balance and the items given.
	/// </summary>
	public class SakashoPurchase : ObservableSakashoApiBase<SakashoPurchase.PurchaseResult>
	{
		public class PurchaseResult : SakashoResponseBase
		{
			public PurchaseResult()
			{
				BalancesContainer = new BalanceEntryContainer();
				InventoriesContainer = new InventoryEntryContainer();
			}

			public BalanceEntryContainer BalancesContainer { get; private set; }

			public InventoryEntryContainer InventoriesContainer { get; private set; }
		}

		/// <summary>
		/// Set when a violation was detected: purchases are refused from then on.
		/// </summary>
		public static bool IsBlock = false;

		private int _productId;
		private int _quantity;
		private int _currencyId;

		public SakashoPurchase(int productId, int quantity, int currencyId)
		{
			_productId = productId;
			_quantity = quantity;
			_currencyId = currencyId;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			if (IsBlock)
			{
				sakashoHandler.OnError(new SakashoError(SakashoErrorId.PaymentApiAccessDenied));
				return new SakashoAPICallContext().ToCancelable();
			}
			return SakashoPayment.Purchase(_productId, _quantity, _currencyId, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override PurchaseResult Parse(IDictionary dict)
		{
			var result = new PurchaseResult();
			result.BalancesContainer.Parse(dict, "balances");
			result.InventoriesContainer.Parse(dict, "inventories");
			return result;
		}
	}
}

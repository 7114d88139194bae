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

		/// <summary>
		/// A purchase's error; a refusal over the payment limit carries the limit's age and yen.
		/// </summary>
		public class SakashoPurchaseException : SakashoException
		{
			public SakashoPurchaseException(SakashoError error) : base(error)
			{
				if (parsedErrorDetail != null && parsedErrorDetail.Contains("max_age"))
				{
					MaxAge = int.Parse(parsedErrorDetail["max_age"].ToString());
				}
				if (parsedErrorDetail != null && parsedErrorDetail.Contains("payment_limit"))
				{
					PaymentLimitYen = int.Parse(parsedErrorDetail["payment_limit"].ToString());
				}
			}

			public int MaxAge { get; private set; }

			public int PaymentLimitYen { get; private set; }
		}

		private class SakashoPurchaseSubject : SakashoSubject
		{
			public override void OnError(SakashoError sakashoError)
			{
				subject.OnError(new SakashoPurchaseException(sakashoError));
			}
		}

		private int _productId;
		private int _quantity;
		private int _currencyId;
		private bool _inStore;

		public SakashoPurchase(int productId, int quantity, int currencyId)
		{
			_productId = productId;
			_quantity = quantity;
			_currencyId = currencyId;
		}

		/// <summary>
		/// A purchase in the platform store (real money): the product credits its currency.
		/// </summary>
		public SakashoPurchase(int productId, int quantity)
			: this(productId, quantity, 0)
		{
			_inStore = true;
		}

		/// <summary>
		/// A store purchase fails with a SakashoPurchaseException.
		/// </summary>
		protected override ISakashoSubject CreateSakashoSubject()
		{
			return _inStore ? new SakashoPurchaseSubject() : base.CreateSakashoSubject();
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			if (IsBlock)
			{
				sakashoHandler.OnError(new SakashoError(SakashoErrorId.PaymentApiAccessDenied));
				return new SakashoAPICallContext().ToCancelable();
			}
			if (_inStore)
			{
				return SakashoInAppPurchase.Purchase(_productId, _quantity, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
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

using System.Linq;
using MIDEFEN.Domain.TransactionObject;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// A purchase with virtual currency and the player data changes that it pays for, committed together:
	/// the product is bought first, and the registered entries are saved only when the purchase went through.
	/// </summary>
	public class StorablePurshaseTransaction : StorableDaoTransaction
	{
		public class Result : SakashoResponseBase
		{
			public Result(Balance[] balances)
			{
				Balances = balances;
			}

			/// <summary>
			/// The balances after the purchase.
			/// </summary>
			public Balance[] Balances { get; private set; }
		}

		public int CurrencyId { get; set; }

		public int PurchaseNum { get; set; }

		public int ProductId { get; set; }

		/// <summary>
		/// Buys PurchaseNum of ProductId with CurrencyId, then saves the registered entries; emits the balances
		/// that the purchase answered. A refused purchase fails the observable and saves nothing.
		/// </summary>
		public new IObservable<Result> Commit()
		{
			return new SakashoPurchase(ProductId, PurchaseNum, CurrencyId).EnqueueOrStart()
				.SelectMany(purchase => base.Commit().Select(_ => new Result(purchase.BalancesContainer.EntryList.ToArray())));
		}
	}
}

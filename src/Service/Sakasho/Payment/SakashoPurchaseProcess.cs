using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service.Sakasho.Payment
{
	/// <summary>
	/// Buys a product with its virtual currency on the server; product pages read before are forgotten, as the
	/// bought quantity changed.
	/// </summary>
	public class SakashoPurchaseProcess
	{
		public IObservable<SakashoPurchase.PurchaseResult> StartProcess(int productId, int quantity, int currencyId)
		{
			return Observable.Defer(() => new SakashoPurchase(productId, quantity, currencyId).EnqueueOrStart())
				.Do(_ => SakashoGetProductsProcess.ResetProcessCache());
		}
	}
}

using MIDEFEN.Domain.TransactionObject.SakashoGetPurchasingStatus;
using UniRx;

namespace Mana.Service.Sakasho.Purchase
{
	/// <summary>
	/// Asks whether an interrupted store purchase waits for recovery.
	/// </summary>
	public class SakashoGetPurchasingProcess
	{
		public IObservable<PurchasingStatus> StartProcess()
		{
			return Observable.Defer(() => new SakashoGetPurchasingStatusApi().EnqueueOrStart());
		}
	}
}

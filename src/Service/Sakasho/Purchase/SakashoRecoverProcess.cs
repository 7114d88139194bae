using MIDEFEN.Domain.TransactionObject.SakashoRecover;
using UniRx;

namespace Mana.Service.Sakasho.Purchase
{
	/// <summary>
	/// Finishes the interrupted store purchases; the answer holds each one's balances.
	/// </summary>
	public class SakashoRecoverProcess
	{
		public IObservable<RecoverResponse> StartProcess()
		{
			return Observable.Defer(() => new SakashoRecoverApi().EnqueueOrStart());
		}
	}
}

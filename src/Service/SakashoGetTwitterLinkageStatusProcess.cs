using MIDEFEN.Domain.TransactionObject.SakashoGetTwitterLinkageStatus;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Asks whether the player's account is linked to Twitter.
	/// </summary>
	public class SakashoGetTwitterLinkageStatusProcess
	{
		public IObservable<SakashoGetTwitterLinkageStatusApi.LinkageStatus> StartProcess()
		{
			return Observable.Defer(() => new SakashoGetTwitterLinkageStatusApi().EnqueueOrStart());
		}
	}
}

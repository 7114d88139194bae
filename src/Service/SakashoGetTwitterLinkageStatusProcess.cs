using MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Whether the player's account is linked to Twitter.
	/// </summary>
	public class SakashoGetTwitterLinkageStatusProcess
	{
		public IObservable<SakashoGetTwitterLinkageStatus.LinkageStatus> StartProcess()
		{
			return Observable.Defer(() => new SakashoGetTwitterLinkageStatus().EnqueueOrStart());
		}
	}
}

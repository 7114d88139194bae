using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Whether the player's account is linked to Facebook, and the linked uid.
	/// </summary>
	public class SakashoGetFacebookLinkageStatusProcess
	{
		public IObservable<SakashoGetFacebookLinkageStatus.LinkageStatus> StartProcess()
		{
			return Observable.Defer(() => new SakashoGetFacebookLinkageStatus().EnqueueOrStart());
		}
	}
}

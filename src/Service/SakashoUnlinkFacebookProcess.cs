using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Removes the Facebook link from the player's account.
	/// </summary>
	public class SakashoUnlinkFacebookProcess
	{
		public IObservable<SakashoUnlinkFacebook.Result> StartProcess()
		{
			return Observable.Defer(() => new SakashoUnlinkFacebook().EnqueueOrStart());
		}
	}
}

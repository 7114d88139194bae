using MIDEFEN.Domain.TransactionObject.SakashoUnlinkTwitter;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Removes the Twitter link from the player's account.
	/// </summary>
	public class SakashoUnlinkTwitterProcess
	{
		public IObservable<SakashoUnlinkTwitter.Result> StartProcess()
		{
			return Observable.Defer(() => new SakashoUnlinkTwitter().EnqueueOrStart());
		}
	}
}

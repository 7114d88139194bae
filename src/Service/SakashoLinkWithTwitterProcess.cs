using MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Links the player's account to the signed-in Twitter account.
	/// </summary>
	public class SakashoLinkWithTwitterProcess
	{
		public IObservable<SakashoLinkWithTwitter.Result> StartProcess(bool isOverwritable)
		{
			return Observable.Defer(() => new SakashoLinkWithTwitter(isOverwritable).EnqueueOrStart());
		}
	}
}

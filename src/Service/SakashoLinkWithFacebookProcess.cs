using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Links the player's account to the Facebook account of the access token.
	/// </summary>
	public class SakashoLinkWithFacebookProcess
	{
		public IObservable<SakashoLinkWithFacebook.Result> StartProcess(string accessToken, bool isOverwritable)
		{
			return Observable.Defer(() => new SakashoLinkWithFacebook(accessToken, isOverwritable).EnqueueOrStart());
		}
	}
}

using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter
{
	/// <summary>
	/// Starts the link of the player's account to Twitter.
	/// </summary>
	public class SakashoLinkWithTwitterProcess
	{
		public IObservable<SakashoLinkWithTwitterApi.Result> StartProcess(bool isOverwritable)
		{
			return Observable.Defer(() => new SakashoLinkWithTwitterApi(isOverwritable).EnqueueOrStart());
		}
	}
}

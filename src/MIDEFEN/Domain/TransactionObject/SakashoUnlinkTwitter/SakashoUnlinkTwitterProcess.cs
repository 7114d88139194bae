using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoUnlinkTwitter
{
	/// <summary>
	/// Starts the removal of the player's Twitter link.
	/// </summary>
	public class SakashoUnlinkTwitterProcess
	{
		public IObservable<SakashoUnlinkTwitterApi.Result> StartProcess()
		{
			return Observable.Defer(() => new SakashoUnlinkTwitterApi().EnqueueOrStart());
		}
	}
}

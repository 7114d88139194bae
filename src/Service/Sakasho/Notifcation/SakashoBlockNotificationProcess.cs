/*
 * Nothing is sent until subscription; Defer creates a fresh request for every subscriber, so
 * resubscribing sends again.
 */
using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service.Sakasho.Notifcation
{
	/// <summary>
	/// プッシュ通知の拒否 on the server.
	/// </summary>
	public class SakashoBlockNotificationProcess
	{
		public IObservable<SakashoBlockNotification.Result> StartProcess()
		{
			return Observable.Defer(() => new SakashoBlockNotification().EnqueueOrStart());
		}
	}
}

/*
 * Defer builds the request only on subscription, so each subscription sends a new request to the
 * server.
 */
using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service.Sakasho.Notifcation
{
	/// <summary>
	/// プッシュ通知の許可 on the server.
	/// </summary>
	public class SakashoAcceptNotificationProcess
	{
		public IObservable<SakashoAcceptNotification.Result> StartProcess()
		{
			return Observable.Defer(() => new SakashoAcceptNotification().EnqueueOrStart());
		}
	}
}

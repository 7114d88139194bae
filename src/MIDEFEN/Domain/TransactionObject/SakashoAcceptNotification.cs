/*
 * Sends the server the player's consent to push notifications by calling SetNotificationAccepted
 * with true, and reads the accepted flag of the answer into Result.
 */
using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Tells the server that the player accepts push notifications.
	/// </summary>
	public class SakashoAcceptNotification : ObservableSakashoApiBase<SakashoAcceptNotification.Result>
	{
		public class Result : SakashoResponseBase
		{
			public bool Accepted { get; set; }
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoPushNotification.SetNotificationAccepted(true, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			// The unboxing cast throws unless the value under accepted is a bool.
			return new Result { Accepted = (bool)dict["accepted"] };
		}
	}
}

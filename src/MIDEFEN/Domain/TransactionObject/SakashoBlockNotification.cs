/*
 * Sends the server the player's refusal of push notifications by calling SetNotificationAccepted
 * with false, and reads the accepted flag of the answer into Result.
 */
using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Tells the server that the player blocks push notifications.
	/// </summary>
	public class SakashoBlockNotification : ObservableSakashoApiBase<SakashoBlockNotification.Result>
	{
		public class Result : SakashoResponseBase
		{
			public bool Accepted { get; set; }
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			// This is the same call as the accept request but with false; Parse reads the same
			// accepted key.
			return SakashoPushNotification.SetNotificationAccepted(false, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			return new Result { Accepted = (bool)dict["accepted"] };
		}
	}
}

/*
 * SakashoTwitter.UnlinkTwitter is called with the handler's callbacks; Parse discards the answer
 * and returns an empty Result, so a value only means the call succeeded.
 */
using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoUnlinkTwitter
{
	/// <summary>
	/// Removes the Twitter link from the player's account.
	/// </summary>
	public class SakashoUnlinkTwitter : ObservableSakashoApiBase<SakashoUnlinkTwitter.Result>
	{
		public class Result : SakashoResponseBase
		{
		}

		protected override Result Parse(IDictionary data)
		{
			return new Result();
		}

		protected override UniRx.ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoTwitter.UnlinkTwitter(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}
	}
}

using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoUnlinkTwitter
{
	/// <summary>
	/// Removes the Twitter link from the player's account.
	/// </summary>
	public class SakashoUnlinkTwitterApi : ObservableSakashoApiBase<SakashoUnlinkTwitterApi.Result>
	{
		public class Result : SakashoResponseBase
		{
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoTwitter.UnlinkTwitter(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		/// <summary>
		/// The response body is not read; success carries no data.
		/// </summary>
		protected override Result Parse(IDictionary dict)
		{
			return new Result();
		}
	}
}

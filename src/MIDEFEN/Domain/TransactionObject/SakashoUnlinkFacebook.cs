/*
 * Unlinks the player's Facebook account through SakashoFacebook.UnlinkFacebook. A successful
 * response carries nothing that is used, so Parse ignores the data and returns an empty Result.
 */
using TeldaRel.Transaction;
using System.Collections;

namespace MIDEFEN.Domain.TransactionObject
{
	public class SakashoUnlinkFacebook : ObservableSakashoApiBase<SakashoUnlinkFacebook.Result>
	{

		public class Result : SakashoResponseBase
		{
			public Result()
			{
			}
		}

		public SakashoUnlinkFacebook()
		{
		}

		protected override Result Parse(IDictionary data)
		{
			return new Result();
		}

		protected override UniRx.ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoFacebook.UnlinkFacebook(
				sakashoHandler.OnSuccess,
				sakashoHandler.OnError
			).ToCancelable();
		}
	}
}

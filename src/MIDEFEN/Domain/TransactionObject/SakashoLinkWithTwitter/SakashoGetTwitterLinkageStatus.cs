/*
 * SakashoTwitter.GetTwitterLinkageStatus is called with the handler's callbacks, and Parse reduces
 * the answer to a single flag.
 */
using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter
{
	/// <summary>
	/// Asks the server whether the player's account is linked to a Twitter account.
	/// </summary>
	public class SakashoGetTwitterLinkageStatus : ObservableSakashoApiBase<SakashoGetTwitterLinkageStatus.LinkageStatus>
	{
		public class LinkageStatus : SakashoResponseBase
		{
			public bool linkage;

			public LinkageStatus(bool linkage)
			{
				this.linkage = linkage;
			}
		}

		protected override LinkageStatus Parse(IDictionary data)
		{
			// A missing "twitter_linkage" key counts as not linked; a present value goes through
			// ToString and bool.Parse, so "True" or "false" parse and any other text throws.
			return new LinkageStatus(data.Contains("twitter_linkage") && bool.Parse(data["twitter_linkage"].ToString()));
		}

		protected override UniRx.ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoTwitter.GetTwitterLinkageStatus(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}
	}
}

using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoGetTwitterLinkageStatus
{
	/// <summary>
	/// Asks the server whether the player's account is linked to a Twitter user.
	/// </summary>
	public class SakashoGetTwitterLinkageStatusApi : ObservableSakashoApiBase<SakashoGetTwitterLinkageStatusApi.LinkageStatus>
	{
		public class LinkageStatus : SakashoResponseBase
		{
			public bool linkage;

			public LinkageStatus(bool linkage)
			{
				this.linkage = linkage;
			}
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoTwitter.GetTwitterLinkageStatus(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override LinkageStatus Parse(IDictionary dict)
		{
			// Throws if "twitter_linkage" is absent or its text is not "True" or "False".
			return new LinkageStatus(bool.Parse(dict["twitter_linkage"].ToString()));
		}
	}
}

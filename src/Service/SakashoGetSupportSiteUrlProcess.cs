using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// サポートサイトのURL取得: the address of a support site page (and of one entry of it, by key).
	/// </summary>
	public class SakashoGetSupportSiteUrlProcess
	{
		public enum Target
		{
			Information,
			InformationDetail,
			Inquiry,
			Opinion,
			FAQ,
			Agreement,
			PrivacyPolicy,
			License,
			TokushoHo,
			FundSettlement,
		}

		public IObservable<SakashoGetSupportSiteUrl.Result> StartProcess(Target target, string keyName = null)
		{
			var page = target.ToString().ToLowerInvariant();
			return Observable.Defer(() => new SakashoGetSupportSiteUrl(page, keyName).EnqueueOrStart());
		}
	}
}

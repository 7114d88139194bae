/*
 * The constructor keeps the page and key, SendSakashoRequest hands them to
 * SakashoSupportSite.GetUrl with the handler's callbacks, and Parse reads both addresses from the
 * answer dictionary.
 */
using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads the address of a support site page, with the player's token.
	/// </summary>
	public class SakashoGetSupportSiteUrl : ObservableSakashoApiBase<SakashoGetSupportSiteUrl.Result>
	{
		public class Result : SakashoResponseBase
		{
			public string Url { get; set; }
			public string UrlWithToken { get; set; }
		}

		private string _page;
		private string _key;

		public SakashoGetSupportSiteUrl(string page, string key)
		{
			_page = page;
			_key = key;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoSupportSite.GetUrl(_page, _key, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			// Neither key is checked with Contains first, so an answer lacking "url" or
			// "url_with_token" makes this line throw.
			return new Result { Url = dict["url"].ToString(), UrlWithToken = dict["url_with_token"].ToString() };
		}
	}
}

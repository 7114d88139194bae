/*
 * Requests one page of the player's support inquiries, with page and per-page count set at
 * construction, and parses the list under inquiry_responses into an InquiryResponsePage of
 * InquiryResponse entries.
 */
using System.Collections;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads one page of the player's support inquiries and their answers.
	/// </summary>
	public class SakashoGetInquiryResponses : ObservableSakashoApiBase<SakashoGetInquiryResponses.InquiryResponsePage>
	{
		/// <summary>
		/// Adds nothing to SakashoPageBase; it names the page type this API returns.
		/// </summary>
		public class InquiryResponsePage : SakashoPageBase<InquiryResponse>
		{
		}

		private int _page;
		private int _ipp;

		public SakashoGetInquiryResponses(int page, int ipp)
		{
			_page = page;
			_ipp = ipp;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			// Inquiries are fetched through SakashoInformation, the same service the news request
			// calls, with page and ipp passed unchanged.
			return SakashoInformation.GetInquiryResponses(_page, _ipp, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override InquiryResponsePage Parse(IDictionary dict)
		{
			return SakashoPageParser<InquiryResponsePage, InquiryResponse>.Parse(dict, "inquiry_responses");
		}
	}
}

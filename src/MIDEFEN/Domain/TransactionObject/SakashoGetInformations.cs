/*
 * Requests one page of news items, with the page number and items per page fixed at construction,
 * and parses the list under informations into an InformationPage through the shared page parser.
 */
using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads one page of the published news items.
	/// </summary>
	public class SakashoGetInformations : ObservableSakashoApiBase<InformationPage>
	{
		private int _page;
		private int _ipp;

		public SakashoGetInformations(int page, int ipp)
		{
			_page = page;
			_ipp = ipp;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			// _page and _ipp are passed to the server as given, with no range check here.
			return SakashoInformation.GetInformations(_page, _ipp, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override InformationPage Parse(IDictionary dict)
		{
			return SakashoPageParser<InformationPage, Response.Information>.Parse(dict, "informations");
		}
	}
}

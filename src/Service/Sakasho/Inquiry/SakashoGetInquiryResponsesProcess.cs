using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service.Sakasho.Inquiry
{
	/// <summary>
	/// Reads one page of the player's support inquiries and their answers from the server.
	/// </summary>
	public class SakashoGetInquiryResponsesProcess
	{
		public IObservable<SakashoGetInquiryResponses.InquiryResponsePage> StartProcess(int page, int ipp)
		{
			return Observable.Defer(() => new SakashoGetInquiryResponses(page, ipp).EnqueueOrStart());
		}
	}
}

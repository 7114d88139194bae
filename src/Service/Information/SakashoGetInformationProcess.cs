using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service.Information
{
	/// <summary>
	/// Reads one page of the published news items from the server.
	/// </summary>
	public class SakashoGetInformationProcess
	{
		public IObservable<InformationPage> StartProcess(int page, int ipp)
		{
			return Observable.Defer(() => new SakashoGetInformations(page, ipp).EnqueueOrStart());
		}
	}
}

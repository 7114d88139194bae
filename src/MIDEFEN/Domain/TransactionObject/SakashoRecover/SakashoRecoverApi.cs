using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoRecover
{
	/// <summary>
	/// Finishes the player's store purchases that were paid but whose answer never arrived.
	/// </summary>
	public class SakashoRecoverApi : ObservableSakashoApiBase<RecoverResponse>
	{
		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoInAppPurchase.Recover(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override RecoverResponse Parse(IDictionary dict)
		{
			var response = new RecoverResponse();
			response.Success.Parse(dict, "success");
			return response;
		}
	}
}

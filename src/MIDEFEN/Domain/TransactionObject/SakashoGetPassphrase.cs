using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Issues the passphrase with which the player's data moves to another device.
	/// </summary>
	public class SakashoGetPassphrase : ObservableSakashoApiBase<SakashoGetPassphrase.Result>
	{
		public class Result : SakashoResponseBase
		{
			public string PassPhrase { get; set; }
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoDeviceMigration.GetPassphrase(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			return new Result { PassPhrase = dict["passphrase"].ToString() };
		}
	}
}

/*
 * The year and month go to SakashoInAppPurchase.SetBirthday with the handler's callbacks; Parse
 * ignores the answer and returns an empty Result, so a value only signals that the call succeeded.
 */
using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Stores the player's birthday (year and month), which sets the age zone.
	/// </summary>
	public class SakashoSetBirthday : ObservableSakashoApiBase<SakashoSetBirthday.Result>
	{
		public class Result : SakashoResponseBase
		{
		}

		private int _year;
		private int _month;

		/// <summary>
		/// Neither value is range-checked here.
		/// </summary>
		public SakashoSetBirthday(int year, int month)
		{
			_year = year;
			_month = month;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoInAppPurchase.SetBirthday(_year, _month, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			return new Result();
		}
	}
}

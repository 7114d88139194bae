/*
 * Requests one page of the login bonuses the server runs, with page and per-page count fixed at
 * construction, and parses the list under login_bonuses into a LoginBonusPage of LoginBonus
 * entries.
 */
using System.Collections;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads one page of the login bonuses the server runs.
	/// </summary>
	public class SakashoGetLoginBonus : ObservableSakashoApiBase<SakashoGetLoginBonus.LoginBonusPage>
	{
		/// <summary>
		/// Adds nothing to SakashoPageBase; it gives this API's result its own type name.
		/// </summary>
		public class LoginBonusPage : SakashoPageBase<LoginBonus>
		{
		}

		private int _page;
		private int _ipp;

		public SakashoGetLoginBonus(int page, int ipp)
		{
			_page = page;
			_ipp = ipp;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			// page and ipp go to GetLoginBonuses unchanged.
			return SakashoLoginBonus.GetLoginBonuses(_page, _ipp, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override LoginBonusPage Parse(IDictionary dict)
		{
			return SakashoPageParser<LoginBonusPage, LoginBonus>.Parse(dict, "login_bonuses");
		}
	}
}

/*
 * Reads the player's balances for the currency ids given at construction; the ids go to
 * GetCurrencyRemaining as given, and each entry under balances becomes a Balance in a
 * BalanceEntryContainer.
 */
using System.Collections;
using System.Linq;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads the player's balances of the given currencies.
	/// </summary>
	public class SakashoGetCurrencyRemaining : ObservableSakashoApiBase<BalanceEntryContainer>
	{
		private int[] _currencyIds;

		public SakashoGetCurrencyRemaining(int[] currencyIds)
		{
			_currencyIds = currencyIds;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoPayment.GetCurrencyRemaining(_currencyIds, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override BalanceEntryContainer Parse(IDictionary dict)
		{
			var container = new BalanceEntryContainer();
			// An absent or null balances key leaves the list empty rather than failing.
			container.Parse(dict, "balances");
			return container;
		}
	}
}

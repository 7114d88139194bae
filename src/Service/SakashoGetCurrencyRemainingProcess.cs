using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Domain.TransactionObject;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Reads the player's balances of the given currencies from the server.
	/// </summary>
	public class SakashoGetCurrencyRemainingProcess : ISakashoGetCurrencyRemainingProcess
	{
		public IObservable<BalanceEntryContainer> StartProcess(IEnumerable<int> currencyIds)
		{
			var ids = currencyIds.ToArray();
			return Observable.Defer(() => new SakashoGetCurrencyRemaining(ids).EnqueueOrStart());
		}
	}
}

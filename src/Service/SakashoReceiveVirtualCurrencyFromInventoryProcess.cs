using MIDEFEN.Domain.TransactionObject;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Receives virtual currency (gems) from the present box into the balances.
	/// </summary>
	public class SakashoReceiveVirtualCurrencyFromInventoryProcess
	{
		public IObservable<BalanceEntryContainer> StartProcess(long[] inventoryIds)
		{
			return Observable.Defer(() => new SakashoReceiveVirtualCurrencyFromInventory(inventoryIds).EnqueueOrStart());
		}
	}
}

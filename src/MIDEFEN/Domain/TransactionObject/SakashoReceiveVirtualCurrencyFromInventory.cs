using System.Collections;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Receives virtual currency items of the inventory into the player's balances; answers the new balances.
	/// </summary>
	public class SakashoReceiveVirtualCurrencyFromInventory : ObservableSakashoApiBase<BalanceEntryContainer>
	{
		private long[] _ids;

		public SakashoReceiveVirtualCurrencyFromInventory(long[] ids)
		{
			_ids = ids;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoInventory.ReceiveVirtualCurrency(_ids, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override BalanceEntryContainer Parse(IDictionary dict)
		{
			var container = new BalanceEntryContainer();
			container.Parse(dict, "balances");
			return container;
		}
	}
}

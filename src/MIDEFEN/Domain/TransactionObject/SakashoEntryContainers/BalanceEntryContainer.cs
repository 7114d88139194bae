using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoEntryContainers
{
	/// <summary>
	/// The player's balances of the currencies asked for.
	/// </summary>
	public class BalanceEntryContainer : EntryContainer<Balance>
	{
	}
}

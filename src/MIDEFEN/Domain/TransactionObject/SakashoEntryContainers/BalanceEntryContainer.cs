using MIDEFEN.Domain.TransactionObject.Response;

namespace MIDEFEN.Domain.TransactionObject.SakashoEntryContainers
{
	/// <summary>
	/// The player's balances of the currencies asked for.
	/// </summary>
	public class BalanceEntryContainer : EntryContainer<Balance>
	{
	}
}

using MIDEFEN.Domain.TransactionObject.Response;

namespace MIDEFEN.Domain.TransactionObject.SakashoEntryContainers
{
	/// <summary>
	/// Items put in the player's inventory.
	/// </summary>
	public class InventoryEntryContainer : EntryContainer<Inventory>
	{
	}
}

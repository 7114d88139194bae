using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// An item the server put in the player's inventory (what a purchase or prize gave).
	/// </summary>
	public class Inventory : IResponseEntry
	{
		public long ID { get; private set; }
		public int ItemType { get; private set; }
		public int ItemValue { get; private set; }
		public int ItemCount { get; private set; }

		public void Parse(IDictionary parameters)
		{
			ID = long.Parse(parameters["id"].ToString());
			ItemType = int.Parse(parameters["item_type"].ToString());
			ItemValue = int.Parse(parameters["item_value"].ToString());
			ItemCount = int.Parse(parameters["item_count"].ToString());
		}
	}
}

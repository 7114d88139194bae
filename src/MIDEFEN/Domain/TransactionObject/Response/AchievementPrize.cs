using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// The prize of one server achievement: its key, the items it gives and whether the player received it.
	/// </summary>
	public class AchievementPrize : IResponseEntry
	{
		public class Item
		{
			public int ItemType { get; set; }
			public int ItemValue { get; set; }
			public int Count { get; set; }
		}

		public AchievementPrize()
		{
			ItemList = new List<Item>();
		}

		public string Key { get; private set; }

		public List<Item> ItemList { get; private set; }

		/// <summary>
		/// Set by the client too, right after a claim, as the server answer of a claim does not list it again.
		/// </summary>
		public bool IsReceived { get; set; }

		public void Parse(IDictionary parameters)
		{
			Key = parameters["key"].ToString();
			IsReceived = parameters.Contains("received") && (bool)parameters["received"];
			ItemList.Clear();
			if (parameters.Contains("items"))
			{
				foreach (IDictionary item in (IList)parameters["items"])
				{
					ItemList.Add(new Item
					{
						ItemType = int.Parse(item["item_type"].ToString()),
						ItemValue = int.Parse(item["item_value"].ToString()),
						Count = int.Parse(item["count"].ToString()),
					});
				}
			}
		}
	}
}

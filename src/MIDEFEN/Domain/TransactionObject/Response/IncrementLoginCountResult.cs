using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// Today's login counted in a login bonus: the new count and the items given.
	/// </summary>
	public class IncrementLoginCountResult : IResponseEntry
	{
		public IncrementLoginCountResult()
		{
			ItemList = new List<LoginBonusItem>();
		}

		public int ID { get; private set; }
		public int Count { get; private set; }
		public List<LoginBonusItem> ItemList { get; private set; }

		public void Parse(IDictionary parameters)
		{
			ID = int.Parse(parameters["id"].ToString());
			Count = int.Parse(parameters["count"].ToString());
			ItemList.Clear();
			foreach (IDictionary item in (IList)parameters["items"])
			{
				var entry = new LoginBonusItem();
				entry.Parse(item);
				ItemList.Add(entry);
			}
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// One step of a login bonus: the login count it needs and the items it gives.
	/// </summary>
	public class LoginBonusRecordEntry : IResponseEntry
	{
		public LoginBonusRecordEntry()
		{
			ItemList = new List<LoginBonusItem>();
		}

		public int RequiredCount { get; private set; }
		public List<LoginBonusItem> ItemList { get; private set; }

		public void Parse(IDictionary parameters)
		{
			RequiredCount = int.Parse(parameters["required_count"].ToString());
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

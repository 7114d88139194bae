using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// Where the player stands in one login bonus: how many logins it counted and whether the next login
	/// can still get a reward.
	/// </summary>
	public class LoginBonusStatus : IResponseEntry
	{
		public int ID { get; private set; }
		public string NameForApis { get; private set; }
		public int Count { get; private set; }
		public bool CanReceiveNext { get; private set; }

		public void Parse(IDictionary parameters)
		{
			ID = int.Parse(parameters["id"].ToString());
			NameForApis = parameters["name_for_apis"].ToString();
			Count = int.Parse(parameters["count"].ToString());
			CanReceiveNext = (bool)parameters["can_receive_next"];
		}
	}
}

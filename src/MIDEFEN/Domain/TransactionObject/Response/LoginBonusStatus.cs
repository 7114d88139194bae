using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// The player's progress in a login bonus: logins counted, and whether today's login can count.
	/// </summary>
	public class LoginBonusStatus : IResponseEntry
	{
		public int ID { get; private set; }
		public int Count { get; private set; }
		public bool CanReceiveNext { get; private set; }
		public string NameForApis { get; private set; }

		public void Parse(IDictionary parameters)
		{
			ID = int.Parse(parameters["id"].ToString());
			Count = int.Parse(parameters["count"].ToString());
			CanReceiveNext = (bool)parameters["can_receive_next"];
			NameForApis = parameters["name_for_apis"].ToString();
		}
	}
}

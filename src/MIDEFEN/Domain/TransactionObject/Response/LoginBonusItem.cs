using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// An item a login bonus gives: its kind by name (as RewardModel.GetRewardType reads it), its value and count.
	/// </summary>
	public class LoginBonusItem : IResponseEntry
	{
		public string Name { get; private set; }
		public int Value { get; private set; }
		public int Count { get; private set; }

		public void Parse(IDictionary parameters)
		{
			Name = parameters["name"].ToString();
			Value = int.Parse(parameters["value"].ToString());
			Count = int.Parse(parameters["count"].ToString());
		}
	}
}

using System.Collections;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// A present in the player's present box (an item the server holds for the player): what it is, how
	/// many, its message, when it came, until when it can be received, and when it was received (a receive
	/// time before the creation time marks it not received yet).
	/// </summary>
	public class Inventory : IResponseEntry
	{
		public long ID { get; private set; }
		public string ItemName { get; private set; }
		public int ItemValue { get; private set; }
		public int ItemCount { get; private set; }
		public string Message { get; private set; }
		public UnixTime CreatedAt { get; private set; }
		public UnixTime? ClosedAt { get; private set; }
		public UnixTime? ReceivedAt { get; private set; }

		public void Parse(IDictionary parameters)
		{
			ID = long.Parse(parameters["id"].ToString());
			ItemName = parameters["item_name"].ToString();
			ItemValue = int.Parse(parameters["item_value"].ToString());
			ItemCount = int.Parse(parameters["item_count"].ToString());
			Message = parameters.Contains("message") && parameters["message"] != null ? parameters["message"].ToString() : string.Empty;
			CreatedAt = new UnixTime(long.Parse(parameters["created_at"].ToString()));
			ClosedAt = _ReadTime(parameters, "closed_at");
			ReceivedAt = _ReadTime(parameters, "received_at");
		}

		private static UnixTime? _ReadTime(IDictionary parameters, string key)
		{
			if (!parameters.Contains(key) || parameters[key] == null)
			{
				return null;
			}
			return new UnixTime(long.Parse(parameters[key].ToString()));
		}
	}
}

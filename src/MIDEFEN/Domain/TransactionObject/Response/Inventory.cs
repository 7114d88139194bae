using System.Collections;
using TeldaRel;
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
		/// <summary>The kind of item by name (as RewardModel.GetRewardType reads it).</summary>
		public string ItemName { get; private set; }
		public int ItemValue { get; private set; }
		public int ItemCount { get; private set; }
		/// <summary>How the item came (purchase, login bonus, ...).</summary>
		public string Type { get; private set; }
		/// <summary>The text that came with the item (shown in the present box).</summary>
		public string Message { get; private set; }
		public UnixTime CreatedAt { get; private set; }
		/// <summary>Until when it can be received (NeverClosed when for ever).</summary>
		public UnixTime? ClosedAt { get; private set; }
		/// <summary>When it was received; 0, before the creation, when not yet.</summary>
		public UnixTime? ReceivedAt { get; private set; }

		/// <summary>The close time of an item the server keeps for ever (2100-01-01 UTC).</summary>
		public const long NeverClosed = 4102444800L;

		private static long Number(IDictionary parameters, string key)
		{
			return parameters.Contains(key) && parameters[key] != null ? long.Parse(parameters[key].ToString()) : 0L;
		}

		public void Parse(IDictionary parameters)
		{
			ID = Number(parameters, "id");
			ItemType = (int)Number(parameters, "item_type");
			ItemName = parameters.Contains("item_name") ? parameters["item_name"].ToString() : string.Empty;
			ItemValue = (int)Number(parameters, "item_value");
			ItemCount = (int)Number(parameters, "item_count");
			Type = parameters.Contains("type") ? parameters["type"].ToString() : string.Empty;
			Message = parameters.Contains("message") && parameters["message"] != null ? parameters["message"].ToString() : string.Empty;
			CreatedAt = new UnixTime(Number(parameters, "created_at"));
			// The present box reads both times as given: a close time of 0 (none) as one that never comes, a receive
			// time before the creation (0) as not received yet.
			var closedAt = Number(parameters, "closed_at");
			ClosedAt = new UnixTime(closedAt > 0 ? closedAt : NeverClosed);
			ReceivedAt = new UnixTime(Number(parameters, "received_at"));
		}
	}
}

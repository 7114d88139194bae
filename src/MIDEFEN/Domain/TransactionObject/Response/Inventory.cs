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
		/// <summary>Until when it can be received; null when for ever.</summary>
		public UnixTime? ClosedAt { get; private set; }
		/// <summary>When it was received; the epoch (before CreatedAt) when not yet, as the present box compares them.</summary>
		public UnixTime? ReceivedAt { get; private set; }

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
			var closedAt = Number(parameters, "closed_at");
			ClosedAt = closedAt > 0 ? new UnixTime(closedAt) : (UnixTime?)null;
			var receivedAt = Number(parameters, "received_at");
			ReceivedAt = new UnixTime(receivedAt);
		}
	}
}

using System.Collections;
using TeldaRel;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// A product sold for a virtual currency (a gacha draw, a pack of gems, ...).
	/// </summary>
	public class Product : IResponseEntry
	{
		public uint ID { get; private set; }
		public string Name { get; private set; }
		public int Label { get; private set; }
		public int CurrencyId { get; private set; }
		public uint Price { get; private set; }
		public int ProductType { get; private set; }
		public UnixTime OpenedAt { get; private set; }
		public UnixTime ClosedAt { get; private set; }
		/// <summary>How many a player may buy; 0 is no limit.</summary>
		public long BuyLimit { get; private set; }
		/// <summary>How many the player bought; -1 when the server sends none (a product with no limit).</summary>
		public long BoughtQuantity { get; private set; }

		private static long Number(IDictionary parameters, string key)
		{
			return parameters.Contains(key) && parameters[key] != null ? long.Parse(parameters[key].ToString()) : 0L;
		}

		public void Parse(IDictionary parameters)
		{
			ID = (uint)Number(parameters, "id");
			Name = parameters.Contains("name") ? parameters["name"].ToString() : string.Empty;
			Label = (int)Number(parameters, "label");
			CurrencyId = (int)Number(parameters, "currency_id");
			Price = (uint)Number(parameters, "price");
			ProductType = (int)Number(parameters, "product_type");
			OpenedAt = new UnixTime(Number(parameters, "opened_at"));
			ClosedAt = new UnixTime(Number(parameters, "closed_at"));
			BuyLimit = Number(parameters, "buy_limit");
			BoughtQuantity = parameters.Contains("bought_quantity") && parameters["bought_quantity"] != null ? Number(parameters, "bought_quantity") : -1L;
		}
	}
}

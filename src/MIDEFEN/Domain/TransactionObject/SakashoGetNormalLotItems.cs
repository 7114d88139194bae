/*
 * Asks the server to draw quantity items from a product's lot and reads each drawn item's type,
 * value and count into a Result; the draw happens on the server, and the client only reads its
 * outcome.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Draws quantity items of a product's lot on the server (a gacha draw that is not a purchase).
	/// </summary>
	public class SakashoGetNormalLotItems : ObservableSakashoApiBase<SakashoGetNormalLotItems.Result>
	{
		/// <summary>
		/// One drawn item as the server lists it, as plain data with public setters.
		/// </summary>
		public class NormalLotItem
		{
			public int ItemType { get; set; }
			public int ItemValue { get; set; }
			public int ItemCount { get; set; }
		}

		public class Result : SakashoResponseBase
		{
			public List<NormalLotItem> NormalLotItems { get; private set; }

			public Result()
			{
				NormalLotItems = new List<NormalLotItem>();
			}
		}

		private int _productId;
		private int _quantity;

		public SakashoGetNormalLotItems(int productId, int quantity)
		{
			_productId = productId;
			_quantity = quantity;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoLot.DrawNormalLotItems(_productId, _quantity, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			var result = new Result();
			// items is required here: an absent or null key makes the loop throw, whereas
			// EntryContainer.Parse would return an empty list.
			foreach (IDictionary item in (IList)dict["items"])
			{
				// Each field is read through ToString then int.Parse, so a number sent as text or
				// as a number both work (item_count 10 gives ItemCount 10); a missing field
				// throws.
				result.NormalLotItems.Add(new NormalLotItem
				{
					ItemType = int.Parse(item["item_type"].ToString()),
					ItemValue = int.Parse(item["item_value"].ToString()),
					ItemCount = int.Parse(item["item_count"].ToString()),
				});
			}
			return result;
		}
	}
}

/*
 * Requests one page of the player's inventory, filtered by item kinds and optionally to unreceived
 * items, and parses the entries under inventories into an InventoryPage. Parse then adds next_id,
 * so paging can go on from that value.
 */
using System.Collections;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Transaction;
using UniRx;
using Inventory = MIDEFEN.Domain.TransactionObject.Response.Inventory;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads one page of the player's inventory (present box) of the given kinds.
	/// </summary>
	public class SakashoGetInventories : ObservableSakashoApiBase<SakashoGetInventories.InventoryPage>
	{
		public class InventoryPage : SakashoPageBase<Inventory>
		{
			/// <summary>The next page; below 1 on the last page.</summary>
			public int NextId { get; set; }
		}

		private int _page;
		private int _ipp;
		private string[] _types;
		/// <summary>
		/// When true, the request asks only for items not yet received.
		/// </summary>
		private bool _onlyUnreceived;

		public SakashoGetInventories(int page, int ipp, string[] types, bool onlyUnreceived)
		{
			_page = page;
			_ipp = ipp;
			_types = types;
			_onlyUnreceived = onlyUnreceived;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoInventory.GetInventories(_page, _ipp, _types, _onlyUnreceived, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override InventoryPage Parse(IDictionary dict)
		{
			var page = SakashoPageParser<InventoryPage, Inventory>.Parse(dict, "inventories");
			// next_id is required: a missing key or non-integer text throws after the entries are
			// read, so no page is returned.
			page.NextId = int.Parse(dict["next_id"].ToString());
			return page;
		}
	}
}

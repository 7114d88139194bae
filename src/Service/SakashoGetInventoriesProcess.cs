/*
 * Turns each requested inventory kind into its server name, then builds a new page request for
 * each subscription, so nothing is requested until something subscribes.
 */
using System.Linq;
using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// プレゼントボックス: one page of the player's inventory of the given kinds.
	/// </summary>
	public class SakashoGetInventoriesProcess
	{
		public enum InventoryType
		{
			Purchased,
			GivenAsLoginBonus,
			GivenAsCBTIncentive,
			PurchasedVC,
			GivenByGMTool,
		}

		/// <summary>The kind as the server names it.</summary>
		public static string ServerName(InventoryType type)
		{
			switch (type)
			{
				case InventoryType.Purchased: return "purchased";
				case InventoryType.GivenAsLoginBonus: return "login_bonus";
				case InventoryType.GivenAsCBTIncentive: return "cbt_incentive";
				case InventoryType.PurchasedVC: return "purchased_vc";
				// Anything not matched above falls here, GivenByGMTool and also a cast value such
				// as (InventoryType)99, giving "gm_tool".
				default: return "gm_tool";
			}
		}

		public IObservable<SakashoGetInventories.InventoryPage> StartProcess(int page, int ipp, InventoryType[] types, bool isOnlyUnreceived = true)
		{
			// The names are copied when StartProcess runs, so changing the types array afterwards
			// does not change the request.
			var names = types.Select(type => ServerName(type)).ToArray();
			return Observable.Defer(() => new SakashoGetInventories(page, ipp, names, isOnlyUnreceived).EnqueueOrStart());
		}
	}
}

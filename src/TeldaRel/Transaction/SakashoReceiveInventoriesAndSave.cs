using System.Collections;
using UniRx;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Receives inventory items and saves the player's changed records in one call, so both happen or neither.
	/// </summary>
	public class SakashoReceiveInventoriesAndSave : ObservableSakashoApiBase<SakashoSavePlayerData.Result>
	{
		private readonly long[] _inventoryIds;
		private readonly IDictionary _playerData;

		public SakashoReceiveInventoriesAndSave(long[] inventoryIds, IDictionary playerData)
		{
			_inventoryIds = inventoryIds;
			_playerData = playerData;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoInventory.ReceiveAndSavePlayerData(_inventoryIds, _playerData, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override SakashoSavePlayerData.Result Parse(IDictionary dict)
		{
			return new SakashoSavePlayerData.Result { PlayerId = uint.Parse(dict["player_id"].ToString()) };
		}
	}
}

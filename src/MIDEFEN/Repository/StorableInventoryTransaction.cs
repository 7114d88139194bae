using System.Collections.Generic;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// A transaction that also receives inventory items (present box): on Commit the items are marked received and
	/// the changed player data saved in one call.
	/// </summary>
	public class StorableInventoryTransaction : StorableDaoTransaction
	{
		private readonly List<long> _inventoryIds = new List<long>();

		public void Register(IEnumerable<long> inventoryIds)
		{
			_inventoryIds.AddRange(inventoryIds);
		}

		public override IObservable<SakashoSavePlayerData.Result> Commit()
		{
			if (_inventoryIds.Count == 0 || !TransactionSetting.UseSakasho || IsBlock)
			{
				return base.Commit();
			}
			var data = CreateSaveData();
			Clear();
			var ids = _inventoryIds.ToArray();
			_inventoryIds.Clear();
			return new SakashoReceiveInventoriesAndSave(ids, data).EnqueueOrStart();
		}
	}
}

#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaPickCardRarityWeightMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class ArenaPickCardRarityWeightMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.ArenaPickCardRarityWeightMasterEntry>
	{
		public ArenaPickCardRarityWeightMaster(System.Collections.IList list) : base(list)
		{
		}

		public ArenaPickCardRarityWeightMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.ArenaPickCardRarityWeightMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

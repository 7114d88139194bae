#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaPickCardWeightMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class ArenaPickCardWeightMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.ArenaPickCardWeightMasterEntry>
	{
		public ArenaPickCardWeightMaster(System.Collections.IList list) : base(list)
		{
		}

		public ArenaPickCardWeightMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.ArenaPickCardWeightMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

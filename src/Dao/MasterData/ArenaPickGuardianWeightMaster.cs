#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaPickGuardianWeightMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class ArenaPickGuardianWeightMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.ArenaPickGuardianWeightMasterEntry>
	{
		public ArenaPickGuardianWeightMaster(System.Collections.IList list) : base(list)
		{
		}

		public ArenaPickGuardianWeightMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.ArenaPickGuardianWeightMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaCpuDeckMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class ArenaCpuDeckMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.ArenaCpuDeckMasterEntry>
	{
		public ArenaCpuDeckMaster(System.Collections.IList list) : base(list)
		{
		}

		public ArenaCpuDeckMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.ArenaCpuDeckMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

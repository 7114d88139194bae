#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaRewardMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class ArenaRewardMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.ArenaRewardMasterEntry>
	{
		public ArenaRewardMaster(System.Collections.IList list) : base(list)
		{
		}

		public ArenaRewardMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.ArenaRewardMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

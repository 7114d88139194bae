#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// EventRewardMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class EventRewardMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.EventRewardMasterEntry>
	{
		public EventRewardMaster(System.Collections.IList list) : base(list)
		{
		}

		public EventRewardMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.EventRewardMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// EventMatchMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class EventMatchMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.EventMatchMasterEntry>
	{
		public EventMatchMaster(System.Collections.IList list) : base(list)
		{
		}

		public EventMatchMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.EventMatchMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

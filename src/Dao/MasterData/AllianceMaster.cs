#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// AllianceMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class AllianceMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.AllianceMasterEntry>
	{
		public AllianceMaster(System.Collections.IList list) : base(list)
		{
		}

		public AllianceMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.AllianceMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

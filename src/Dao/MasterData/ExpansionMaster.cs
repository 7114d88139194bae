#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ExpansionMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class ExpansionMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.ExpansionMasterEntry>
	{
		public ExpansionMaster(System.Collections.IList list) : base(list)
		{
		}

		public ExpansionMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.ExpansionMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

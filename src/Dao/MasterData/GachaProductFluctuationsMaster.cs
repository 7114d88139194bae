#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// GachaProductFluctuationsMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class GachaProductFluctuationsMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.GachaProductFluctuationsMasterEntry>
	{
		public GachaProductFluctuationsMaster(System.Collections.IList list) : base(list)
		{
		}

		public GachaProductFluctuationsMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.GachaProductFluctuationsMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

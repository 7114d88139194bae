#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ScenarioAnimationMasterマスタをアクセスするためのクラス。
	/// </summary>
	public class ScenarioAnimationMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.ScenarioAnimationMasterEntry>
	{
		public ScenarioAnimationMaster(System.Collections.IList list) : base(list)
		{
		}

		public ScenarioAnimationMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			// Rebuilt from this table's dictionary form, so the copy shares no entry objects.
			return new Mana.Dao.MasterData.ScenarioAnimationMaster(this.ToDict());
		}
	}
}
#pragma warning restore 1591

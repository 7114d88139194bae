/*
 * Holds initial placement rows as a master data collection whose constructors pass a list or
 * dictionary to the base class; CloneRaw builds the copy from ToDict's output.
 */
#pragma warning disable 1591


namespace Mana.Dao.MasterData
{
	public class InitPlacementMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.InitPlacementMasterEntry>
	{
		public InitPlacementMaster(System.Collections.IList list) : base(list)
		{
		}
	
		public InitPlacementMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			var clone = new Mana.Dao.MasterData.InitPlacementMaster(this.ToDict());
			return clone;
		}
	}
}
#pragma warning restore 1591

/*
 * Container of UserArenaTotalStatisticsDataEntry records whose list and dictionary constructors
 * defer to the base class; CloneRaw returns a new instance of this type rebuilt from ToDict.
 */
namespace Mana.Dao.PlayerData {
	public class UserArenaTotalStatisticsData : TeldaRel.Transaction.PlayerDaoBase<UserArenaTotalStatisticsDataEntry> {
		public UserArenaTotalStatisticsData(System.Collections.IList list)
			: base(list) {
		}

		public UserArenaTotalStatisticsData(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.Dao CloneRaw() {
			return new UserArenaTotalStatisticsData(this.ToDict());
		}
	}
}

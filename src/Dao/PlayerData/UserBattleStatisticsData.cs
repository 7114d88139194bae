/*
 * Holds UserBattleStatisticsDataEntry records, created by the base class from a list or a
 * dictionary; CloneRaw copies by round-tripping through ToDict.
 */
namespace Mana.Dao.PlayerData {
	public class UserBattleStatisticsData : TeldaRel.Transaction.PlayerDaoBase<UserBattleStatisticsDataEntry> {
		public UserBattleStatisticsData(System.Collections.IList list)
			: base(list) {
		}

		public UserBattleStatisticsData(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.Dao CloneRaw() {
			return new UserBattleStatisticsData(this.ToDict());
		}
	}
}

/*
 * Collection type for UserEventMatchDataEntry records; both constructors only forward to the base
 * class, and CloneRaw rebuilds a copy of this concrete type from ToDict.
 */
namespace Mana.Dao.PlayerData {
	public class UserEventMatchData : TeldaRel.Transaction.PlayerDaoBase<UserEventMatchDataEntry> {
		public UserEventMatchData(System.Collections.IList list)
			: base(list) {
		}

		public UserEventMatchData(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.Dao CloneRaw() {
			return new UserEventMatchData(this.ToDict());
		}
	}
}

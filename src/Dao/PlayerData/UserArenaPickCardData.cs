/*
 * Collection of UserArenaPickCardDataEntry records, built by the base class from a list or a
 * dictionary; CloneRaw rebuilds a copy of this type from ToDict.
 */
namespace Mana.Dao.PlayerData {
	public class UserArenaPickCardData : TeldaRel.Transaction.PlayerDaoBase<UserArenaPickCardDataEntry> {
		public UserArenaPickCardData(System.Collections.IList list)
			: base(list) {
		}

		public UserArenaPickCardData(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.Dao CloneRaw() {
			return new UserArenaPickCardData(this.ToDict());
		}
	}
}

/*
 * Collection of UserDeckDataEntry records; both constructors defer to the base class, and CloneRaw
 * rebuilds a copy of this type from ToDict.
 */
namespace Mana.Dao.PlayerData {
	public class UserDeckData : TeldaRel.Transaction.PlayerDaoBase<UserDeckDataEntry> {
		public UserDeckData(System.Collections.IList list)
			: base(list) {
		}

		public UserDeckData(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.Dao CloneRaw() {
			return new UserDeckData(this.ToDict());
		}
	}
}

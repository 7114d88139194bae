/*
 * Collection of UserCardPossessionDataEntry records; CloneRaw rebuilds an instance of this type
 * from ToDict's output.
 */
namespace Mana.Dao.PlayerData {
	public class UserCardPossessionData : TeldaRel.Transaction.PlayerDaoBase<UserCardPossessionDataEntry> {
		public UserCardPossessionData(System.Collections.IList list)
			: base(list) {
		}

		public UserCardPossessionData(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.Dao CloneRaw() {
			return new UserCardPossessionData(this.ToDict());
		}
	}
}

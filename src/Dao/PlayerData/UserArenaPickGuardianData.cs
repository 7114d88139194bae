/*
 * Holds UserArenaPickGuardianDataEntry records; both constructors forward to the base class, and
 * CloneRaw makes a copy by passing ToDict's output to the dictionary constructor.
 */
namespace Mana.Dao.PlayerData {
	public class UserArenaPickGuardianData : TeldaRel.Transaction.PlayerDaoBase<UserArenaPickGuardianDataEntry> {
		public UserArenaPickGuardianData(System.Collections.IList list)
			: base(list) {
		}

		public UserArenaPickGuardianData(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.Dao CloneRaw() {
			return new UserArenaPickGuardianData(this.ToDict());
		}
	}
}

/*
 * Holds UserCheckedRecipeDataEntry records loaded by the base class; CloneRaw returns a fresh
 * instance of this type built from ToDict.
 */
namespace Mana.Dao.PlayerData {
	public class UserCheckedRecipeData : TeldaRel.Transaction.PlayerDaoBase<UserCheckedRecipeDataEntry> {
		public UserCheckedRecipeData(System.Collections.IList list)
			: base(list) {
		}

		public UserCheckedRecipeData(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.Dao CloneRaw() {
			return new UserCheckedRecipeData(this.ToDict());
		}
	}
}

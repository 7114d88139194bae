namespace Mana.Dao.PlayerData {
	/// <summary>
	/// Holds the entries for news the player has read.
	/// </summary>
	public class UserNewsReadLogData : TeldaRel.Transaction.PlayerDaoBase<UserNewsReadLogDataEntry> {
		public UserNewsReadLogData(System.Collections.IList list)
			: base(list) {
		}

		public UserNewsReadLogData(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.Dao CloneRaw() {
			return new UserNewsReadLogData(this.ToDict());
		}
	}
}

/*
 * Stores one record of read news as an ID, a news ID and an opening time, and converts it to and
 * from a dictionary. Init parses the three values from their string forms, and ToDict writes them
 * back widened to long. Clone makes a separate copy by going through ToDict and the dictionary
 * constructor.
 */
namespace Mana.Dao.PlayerData {
	/// <summary>
	/// One read news item: its news ID and the opening time (unix seconds) it had when it was read.
	/// </summary>
	public class UserNewsReadLogDataEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible {
		public UserNewsReadLogDataEntry()
			: base() {
		}

		public UserNewsReadLogDataEntry(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public int NewsId {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public long OpenAt {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		/// <summary>
		/// Does nothing for any version, so it leaves the dictionary unchanged.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict) {
		}

		/// <summary>
		/// All three keys are required and have no default; a missing, null or unparsable value
		/// makes Init throw.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override void Init(System.Collections.IDictionary dict) {
			this.ID = uint.Parse(dict["ID"].ToString());
			this.NewsId = int.Parse(dict["NewsId"].ToString());
			this.OpenAt = long.Parse(dict["OpenAt"].ToString());
		}

		[UnityEngine.Scripting.Preserve()]
		public override System.Collections.IDictionary ToDict() {
			return new System.Collections.Generic.Dictionary<string, object>() {
				["ID"] = (long)this.ID,
				["NewsId"] = (long)this.NewsId,
				["OpenAt"] = this.OpenAt,
			};
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.DaoEntry Clone() {
			// The copy shares no object with this entry, because only the values in the dictionary
			// are passed on.
			return new UserNewsReadLogDataEntry(this.ToDict());
		}
	}
}

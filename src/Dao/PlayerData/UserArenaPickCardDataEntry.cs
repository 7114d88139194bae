/*
 * One record of three card ids, each in a GuardUint; Init reads and ToDict writes the same four
 * keys, ID included.
 */
namespace Mana.Dao.PlayerData {
	public class UserArenaPickCardDataEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible {
		public UserArenaPickCardDataEntry() {
			this.CardId1 = new GuardProperty.GuardUint();
			this.CardId2 = new GuardProperty.GuardUint();
			this.CardId3 = new GuardProperty.GuardUint();
		}

		public UserArenaPickCardDataEntry(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint CardId1 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint CardId2 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint CardId3 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict) {
		}

		/// <summary>
		/// Every key must be present with a non-null value, since each is read through ToString.
		/// For example, CardId1 stored as the long 42 becomes the text "42" and parses back to 42.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override void Init(System.Collections.IDictionary dict) {
			this.ID = uint.Parse(dict["ID"].ToString());
			this.CardId1 = GuardProperty.GuardUint.Parse(dict["CardId1"].ToString());
			this.CardId2 = GuardProperty.GuardUint.Parse(dict["CardId2"].ToString());
			this.CardId3 = GuardProperty.GuardUint.Parse(dict["CardId3"].ToString());
		}

		[UnityEngine.Scripting.Preserve()]
		public override System.Collections.IDictionary ToDict() {
			// Writes the same keys that Init reads, so Clone's round trip through the dictionary
			// constructor keeps all three ids.
			return new System.Collections.Generic.Dictionary<string, object>() {
				["ID"] = (long)this.ID,
				["CardId1"] = (long)this.CardId1,
				["CardId2"] = (long)this.CardId2,
				["CardId3"] = (long)this.CardId3,
			};
		}

		/// <summary>
		/// The copy is built only from ToDict's output, so a value not written there is not carried
		/// over.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.DaoEntry Clone() {
			return new UserArenaPickCardDataEntry(this.ToDict());
		}
	}
}

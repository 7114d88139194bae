/*
 * One record pairing a card id (GuardUint) with a count (GuardInt), read from and written to a
 * dictionary under the keys ID, CardId and Num.
 */
namespace Mana.Dao.PlayerData {
	public class UserCardPossessionDataEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible {
		/// <summary>
		/// Starts both wrappers at their defaults; on the dictionary path they are left to the base
		/// class.
		/// </summary>
		public UserCardPossessionDataEntry()
			: base() {
			this.CardId = new GuardProperty.GuardUint();
			this.Num = new GuardProperty.GuardInt();
		}

		public UserCardPossessionDataEntry(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint CardId {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt Num {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict) {
		}

		/// <summary>
		/// All three keys are required, and each value goes through ToString before parsing, e.g.
		/// Num stored as 2 is read back from the text "2".
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override void Init(System.Collections.IDictionary dict) {
			this.ID = uint.Parse(dict["ID"].ToString());
			this.CardId = GuardProperty.GuardUint.Parse(dict["CardId"].ToString());
			this.Num = GuardProperty.GuardInt.Parse(dict["Num"].ToString());
		}

		[UnityEngine.Scripting.Preserve()]
		public override System.Collections.IDictionary ToDict() {
			return new System.Collections.Generic.Dictionary<string, object>() {
				["ID"] = (long)this.ID,
				["CardId"] = (long)this.CardId,
				["Num"] = (long)this.Num,
			};
		}

		/// <summary>
		/// Copies by rebuilding from ToDict, so both values come back from their long form.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.DaoEntry Clone() {
			return new UserCardPossessionDataEntry(this.ToDict());
		}
	}
}

/*
 * One record of three guardian ids, each in a GuardUint; Init and ToDict use the keys ID,
 * GuardianId1, GuardianId2 and GuardianId3.
 */
namespace Mana.Dao.PlayerData {
	public class UserArenaPickGuardianDataEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible {
		/// <summary>
		/// All three ids begin as default GuardUint values; the dictionary constructor below does
		/// not set them itself.
		/// </summary>
		public UserArenaPickGuardianDataEntry() {
			this.GuardianId1 = new GuardProperty.GuardUint();
			this.GuardianId2 = new GuardProperty.GuardUint();
			this.GuardianId3 = new GuardProperty.GuardUint();
		}

		public UserArenaPickGuardianDataEntry(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint GuardianId1 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint GuardianId2 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint GuardianId3 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict) {
		}

		/// <summary>
		/// No key is optional: each value goes through ToString first, so a null value throws. A
		/// number such as 7 becomes "7" and parses back to 7.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override void Init(System.Collections.IDictionary dict) {
			this.ID = uint.Parse(dict["ID"].ToString());
			this.GuardianId1 = GuardProperty.GuardUint.Parse(dict["GuardianId1"].ToString());
			this.GuardianId2 = GuardProperty.GuardUint.Parse(dict["GuardianId2"].ToString());
			this.GuardianId3 = GuardProperty.GuardUint.Parse(dict["GuardianId3"].ToString());
		}

		[UnityEngine.Scripting.Preserve()]
		public override System.Collections.IDictionary ToDict() {
			// Writes exactly the keys that Init reads, each as a long.
			return new System.Collections.Generic.Dictionary<string, object>() {
				["ID"] = (long)this.ID,
				["GuardianId1"] = (long)this.GuardianId1,
				["GuardianId2"] = (long)this.GuardianId2,
				["GuardianId3"] = (long)this.GuardianId3,
			};
		}

		/// <summary>
		/// Rebuilds the entry instead of copying it field by field, so a new field must also be
		/// added to ToDict to survive cloning.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.DaoEntry Clone() {
			return new UserArenaPickGuardianDataEntry(this.ToDict());
		}
	}
}

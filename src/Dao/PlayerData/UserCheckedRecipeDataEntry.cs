/*
 * Minimal record holding one recipe id as a plain uint, converted to and from a dictionary with
 * the keys ID and RecipeId.
 */
namespace Mana.Dao.PlayerData {
	public class UserCheckedRecipeDataEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible {
		/// <summary>
		/// RecipeId starts at 0.
		/// </summary>
		public UserCheckedRecipeDataEntry()
			: base() {
		}

		public UserCheckedRecipeDataEntry(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public uint RecipeId {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict) {
		}

		/// <summary>
		/// uint.Parse accepts only text for a value from 0 to 4294967295. The long that ToDict
		/// writes is always in that range because it came from a uint.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override void Init(System.Collections.IDictionary dict) {
			this.ID = uint.Parse(dict["ID"].ToString());
			this.RecipeId = uint.Parse(dict["RecipeId"].ToString());
		}

		[UnityEngine.Scripting.Preserve()]
		public override System.Collections.IDictionary ToDict() {
			return new System.Collections.Generic.Dictionary<string, object>() {
				["ID"] = (long)this.ID,
				["RecipeId"] = (long)this.RecipeId,
			};
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.DaoEntry Clone() {
			return new UserCheckedRecipeDataEntry(this.ToDict());
		}
	}
}

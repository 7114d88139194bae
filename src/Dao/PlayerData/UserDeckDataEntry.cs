/*
 * One deck record: a name, an alliance id, a guardian id, an ordered list of card ids and a
 * last-battle time kept as text, all in GuardProperty wrappers. Init reads them from a dictionary,
 * and only LastBattleDateTime is optional. ToDict writes all six keys back, strings as strings and
 * ids as longs. Clone feeds ToDict's output to the dictionary constructor.
 */
namespace Mana.Dao.PlayerData {
	public class UserDeckDataEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible {
		/// <summary>
		/// CardIds starts as an empty array rather than null, since ToDict enumerates it.
		/// </summary>
		public UserDeckDataEntry() {
			this.Name = new GuardProperty.GuardString();
			this.AllianceId = new GuardProperty.GuardUint();
			this.GuardianId = new GuardProperty.GuardUint();
			this.CardIds = new GuardProperty.GuardUint[0] {
			};
			this.LastBattleDateTime = new GuardProperty.GuardString();
		}

		public UserDeckDataEntry(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardString Name {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint AllianceId {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint GuardianId {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardUint[] CardIds {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardString LastBattleDateTime {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override void Init(System.Collections.IDictionary dict) {
			this.ID = uint.Parse(dict["ID"].ToString());
			// Name is taken with an as cast, so a value that is not a string reaches
			// GuardString.Parse as null instead of being converted.
			this.Name = GuardProperty.GuardString.Parse(dict["Name"] as string);
			this.AllianceId = GuardProperty.GuardUint.Parse(dict["AllianceId"].ToString());
			this.GuardianId = GuardProperty.GuardUint.Parse(dict["GuardianId"].ToString());
			// The value must implement IList. Each element is turned to text and parsed in list
			// order, so card order is kept; {5, 5, 8} gives three ids, including the repeat.
			this.CardIds = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.OfType<object>((System.Collections.IList)dict["CardIds"]), (____) => (____ != null) ? GuardProperty.GuardUint.Parse(____.ToString()) : (new GuardProperty.GuardUint())));
			// A missing key and a null value both give an empty GuardString, so data without this
			// key still loads. Since ToDict always writes the key, a clone always has it.
			this.LastBattleDateTime = (dict.Contains("LastBattleDateTime")) ? ((dict["LastBattleDateTime"] != null) ? GuardProperty.GuardString.Parse(dict["LastBattleDateTime"] as string) : new GuardProperty.GuardString()) : new GuardProperty.GuardString();
		}

		[UnityEngine.Scripting.Preserve()]
		public override System.Collections.IDictionary ToDict() {
			return new System.Collections.Generic.Dictionary<string, object>() {
				["ID"] = (long)this.ID,
				["Name"] = (string)this.Name,
				["AllianceId"] = (long)this.AllianceId,
				["GuardianId"] = (long)this.GuardianId,
				["CardIds"] = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(this.CardIds, (____) => (long)____)),
				["LastBattleDateTime"] = (string)this.LastBattleDateTime,
			};
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.DaoEntry Clone() {
			return new UserDeckDataEntry(this.ToDict());
		}
	}
}

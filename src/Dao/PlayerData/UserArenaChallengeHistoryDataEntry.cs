/*
 * Holds one arena challenge record: win and lose counts, a guardian id and an ordered list of card
 * ids, each in a GuardProperty wrapper. Init fills them from a dictionary of loosely typed values,
 * ToDict writes them back as longs under the same keys, and Clone passes ToDict's output to the
 * dictionary constructor.
 */
namespace Mana.Dao.PlayerData {
	public class UserArenaChallengeHistoryDataEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible {
		/// <summary>
		/// CardIds starts as an empty array rather than null, because ToDict enumerates it.
		/// </summary>
		public UserArenaChallengeHistoryDataEntry()
			: base() {
			this.WinCount = new GuardProperty.GuardInt();
			this.LoseCount = new GuardProperty.GuardInt();
			this.GuardianId = new GuardProperty.GuardUint();
			this.CardIds = new GuardProperty.GuardUint[0] {
			};
		}

		/// <summary>
		/// Sets no property itself; the dictionary is only handed to the base class.
		/// </summary>
		public UserArenaChallengeHistoryDataEntry(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt WinCount {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt LoseCount {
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
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public override void Init(System.Collections.IDictionary dict) {
			this.ID = uint.Parse(dict["ID"].ToString());
			this.WinCount = GuardProperty.GuardInt.Parse(dict["WinCount"].ToString());
			this.LoseCount = GuardProperty.GuardInt.Parse(dict["LoseCount"].ToString());
			this.GuardianId = GuardProperty.GuardUint.Parse(dict["GuardianId"].ToString());
			// The value is cast to IList, so both a deserialised list and the long[] that ToDict
			// writes are accepted. Elements are parsed from their text in list order, so {12, 34}
			// gives ids 12 and 34.
			this.CardIds = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.OfType<object>((System.Collections.IList)dict["CardIds"]), (____) => (____ != null) ? GuardProperty.GuardUint.Parse(____.ToString()) : (new GuardProperty.GuardUint())));
		}

		[UnityEngine.Scripting.Preserve()]
		public override System.Collections.IDictionary ToDict() {
			// Each value is written as a long, the form that Init later reads back through
			// ToString.
			return new System.Collections.Generic.Dictionary<string, object>() {
				["ID"] = (long)this.ID,
				["WinCount"] = (long)this.WinCount,
				["LoseCount"] = (long)this.LoseCount,
				["GuardianId"] = (long)this.GuardianId,
				["CardIds"] = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(this.CardIds, (____) => (long)____)),
			};
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.DaoEntry Clone() {
			// The copy holds only what ToDict writes.
			return new UserArenaChallengeHistoryDataEntry(this.ToDict());
		}
	}
}

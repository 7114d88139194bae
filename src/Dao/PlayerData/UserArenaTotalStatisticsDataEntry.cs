/*
 * Holds one record of arena totals: an entry count, a maximum win count, win and lose counts, and
 * fifteen choice counters whose key names end in 101 to 103, 201 to 203 and so on up to 503. All
 * nineteen are GuardInt wrappers. Init reads twenty keys from a dictionary, the nineteen plus ID,
 * and ToDict writes the same twenty back as longs. Clone passes ToDict's output to the dictionary
 * constructor. Each counter therefore appears in four places: the constructor, its property, Init
 * and ToDict. The key strings must match exactly between Init and ToDict.
 */
namespace Mana.Dao.PlayerData {
	public class UserArenaTotalStatisticsDataEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible {
		/// <summary>
		/// Gives every counter a default GuardInt, so ToDict can write a fresh entry before any
		/// Init. ID is not set here.
		/// </summary>
		public UserArenaTotalStatisticsDataEntry() {
			this.EntryCount = new GuardProperty.GuardInt();
			this.MaxWinCount = new GuardProperty.GuardInt();
			this.WinCount = new GuardProperty.GuardInt();
			this.LoseCount = new GuardProperty.GuardInt();
			this.GuardianChoiceCount101 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount102 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount103 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount201 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount202 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount203 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount301 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount302 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount303 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount401 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount402 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount403 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount501 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount502 = new GuardProperty.GuardInt();
			this.GuardianChoiceCount503 = new GuardProperty.GuardInt();
		}

		/// <summary>
		/// Sets no counter itself and only passes the dictionary to the base class, so the defaults
		/// of the parameterless constructor do not apply on this path.
		/// </summary>
		public UserArenaTotalStatisticsDataEntry(System.Collections.IDictionary dict)
			: base(dict) {
		}

		/// <summary>
		/// Preserve, from Unity's scripting API, keeps managed code stripping from removing these
		/// properties and their accessors. The same attribute sits on every member below.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt EntryCount {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		/// <summary>
		/// MaxWinCount is stored independently of WinCount; nothing in this class keeps one in step
		/// with the other.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt MaxWinCount {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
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

		/// <summary>
		/// The fifteen choice counters are separate properties rather than a collection, so the
		/// code fixes how many there are. The numeric suffix is only part of the property and key
		/// name and is not read anywhere in this class.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount101 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount102 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount103 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount201 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount202 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount203 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount301 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount302 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount303 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount401 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount402 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount403 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount501 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount502 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public GuardProperty.GuardInt GuardianChoiceCount503 {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		/// <summary>
		/// Leaves the dictionary unchanged for any dataSchemaVersion, so Init sees the keys exactly
		/// as stored.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict) {
		}

		/// <summary>
		/// Every one of the twenty keys is required, and a null value fails at ToString. ID goes
		/// through uint.Parse, which throws OverflowException for a negative or too large number.
		/// For instance, a stored long 7 under WinCount becomes the text "7" and then a GuardInt.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override void Init(System.Collections.IDictionary dict) {
			this.ID = uint.Parse(dict["ID"].ToString());
			this.EntryCount = GuardProperty.GuardInt.Parse(dict["EntryCount"].ToString());
			this.MaxWinCount = GuardProperty.GuardInt.Parse(dict["MaxWinCount"].ToString());
			this.WinCount = GuardProperty.GuardInt.Parse(dict["WinCount"].ToString());
			this.LoseCount = GuardProperty.GuardInt.Parse(dict["LoseCount"].ToString());
			this.GuardianChoiceCount101 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount101"].ToString());
			this.GuardianChoiceCount102 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount102"].ToString());
			this.GuardianChoiceCount103 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount103"].ToString());
			this.GuardianChoiceCount201 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount201"].ToString());
			this.GuardianChoiceCount202 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount202"].ToString());
			this.GuardianChoiceCount203 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount203"].ToString());
			this.GuardianChoiceCount301 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount301"].ToString());
			this.GuardianChoiceCount302 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount302"].ToString());
			this.GuardianChoiceCount303 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount303"].ToString());
			this.GuardianChoiceCount401 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount401"].ToString());
			this.GuardianChoiceCount402 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount402"].ToString());
			this.GuardianChoiceCount403 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount403"].ToString());
			this.GuardianChoiceCount501 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount501"].ToString());
			this.GuardianChoiceCount502 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount502"].ToString());
			this.GuardianChoiceCount503 = GuardProperty.GuardInt.Parse(dict["GuardianChoiceCount503"].ToString());
		}

		/// <summary>
		/// Each counter is converted to long and placed under the same key that Init reads. A new
		/// dictionary is built on every call.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override System.Collections.IDictionary ToDict() {
			return new System.Collections.Generic.Dictionary<string, object>() {
				["ID"] = (long)this.ID,
				["EntryCount"] = (long)this.EntryCount,
				["MaxWinCount"] = (long)this.MaxWinCount,
				["WinCount"] = (long)this.WinCount,
				["LoseCount"] = (long)this.LoseCount,
				["GuardianChoiceCount101"] = (long)this.GuardianChoiceCount101,
				["GuardianChoiceCount102"] = (long)this.GuardianChoiceCount102,
				["GuardianChoiceCount103"] = (long)this.GuardianChoiceCount103,
				["GuardianChoiceCount201"] = (long)this.GuardianChoiceCount201,
				["GuardianChoiceCount202"] = (long)this.GuardianChoiceCount202,
				["GuardianChoiceCount203"] = (long)this.GuardianChoiceCount203,
				["GuardianChoiceCount301"] = (long)this.GuardianChoiceCount301,
				["GuardianChoiceCount302"] = (long)this.GuardianChoiceCount302,
				["GuardianChoiceCount303"] = (long)this.GuardianChoiceCount303,
				["GuardianChoiceCount401"] = (long)this.GuardianChoiceCount401,
				["GuardianChoiceCount402"] = (long)this.GuardianChoiceCount402,
				["GuardianChoiceCount403"] = (long)this.GuardianChoiceCount403,
				["GuardianChoiceCount501"] = (long)this.GuardianChoiceCount501,
				["GuardianChoiceCount502"] = (long)this.GuardianChoiceCount502,
				["GuardianChoiceCount503"] = (long)this.GuardianChoiceCount503,
			};
		}

		/// <summary>
		/// Built only from ToDict's output, so a counter left out of ToDict would be missing from
		/// every clone.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.DaoEntry Clone() {
			return new UserArenaTotalStatisticsDataEntry(this.ToDict());
		}
	}
}

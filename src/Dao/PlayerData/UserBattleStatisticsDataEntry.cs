/*
 * One record of battle counts for a guardian id: BattleNum and WinNum as plain ints and GuardianID
 * as a plain uint, with no wrappers. Init parses them from a dictionary, and ToDict writes them
 * back as longs.
 */
namespace Mana.Dao.PlayerData {
	public class UserBattleStatisticsDataEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible {
		/// <summary>
		/// Leaves all three at zero, the default for int and uint.
		/// </summary>
		public UserBattleStatisticsDataEntry()
			: base() {
		}

		public UserBattleStatisticsDataEntry(System.Collections.IDictionary dict)
			: base(dict) {
		}

		[UnityEngine.Scripting.Preserve()]
		public uint GuardianID {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public int BattleNum {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public int WinNum {
			[UnityEngine.Scripting.Preserve()]
			get;
			[UnityEngine.Scripting.Preserve()]
			set;
		}

		[UnityEngine.Scripting.Preserve()]
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict) {
		}

		/// <summary>
		/// int.Parse throws OverflowException for text outside the int range and FormatException
		/// for text that is not a number. A long written by ToDict from an int always parses back,
		/// so -3 becomes "-3" and then -3.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override void Init(System.Collections.IDictionary dict) {
			this.ID = uint.Parse(dict["ID"].ToString());
			this.GuardianID = uint.Parse(dict["GuardianID"].ToString());
			this.BattleNum = int.Parse(dict["BattleNum"].ToString());
			this.WinNum = int.Parse(dict["WinNum"].ToString());
		}

		/// <summary>
		/// Widening to long loses nothing here, e.g. GuardianID 4000000000 is above the int range
		/// but fits a long.
		/// </summary>
		[UnityEngine.Scripting.Preserve()]
		public override System.Collections.IDictionary ToDict() {
			return new System.Collections.Generic.Dictionary<string, object>() {
				["ID"] = (long)this.ID,
				["GuardianID"] = (long)this.GuardianID,
				["BattleNum"] = (long)this.BattleNum,
				["WinNum"] = (long)this.WinNum,
			};
		}

		[UnityEngine.Scripting.Preserve()]
		public override TeldaRel.Transaction.DaoEntry Clone() {
			return new UserBattleStatisticsDataEntry(this.ToDict());
		}
	}
}

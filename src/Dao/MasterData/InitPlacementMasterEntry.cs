/*
 * Holds one row of battle start-up placement data, read from and written back to a dictionary of
 * column values. Init parses each column from its string form with the target type's Parse, and
 * ToDict writes the values back in forms whose text Init can parse again. Clone passes ToDict's
 * output to the dictionary constructor, so the copy is whatever the base class builds from those
 * values.
 */
#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// InitPlacementのエントリーレコードを格納するクラス。
	/// </summary>
	public class InitPlacementMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		/// <summary>
		/// Leaves every property at its type default: 0, false, and BattleType cast from 0.
		/// </summary>
		public InitPlacementMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

		}

		public InitPlacementMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		/// <summary>
		/// Cast from the integer column; C# accepts any int here, including one with no named
		/// member.
		/// </summary>
		public Mana.Model.Battle.BattleType BattleType { get; protected set; }

		public uint BattleId { get; protected set; }

		/// <summary>
		/// Signed int columns accept a leading minus sign; the uint columns throw on one.
		/// </summary>
		public int PlayerSide { get; protected set; }

		public int FieldIndex { get; protected set; }

		public uint CardId { get; protected set; }

		public uint TerrainCardId { get; protected set; }

		public uint SkillId { get; protected set; }

		/// <summary>
		/// bool.Parse ignores letter case and surrounding white space, so "TRUE" and " false " both
		/// read.
		/// </summary>
		public bool HasSummonSick { get; protected set; }

		public int Damage { get; protected set; }

		public int AddAttack { get; protected set; }

		public int AddLife { get; protected set; }

		public int Status { get; protected set; }

		public int SelfInitialMana { get; protected set; }

		public int SelfInitialMaxMana { get; protected set; }

		public int OpponentInitialMana { get; protected set; }

		public int OpponentInitialMaxMana { get; protected set; }

		public int SelfInitialHands { get; protected set; }

		public int OpponentInitialHands { get; protected set; }

		#endregion

		#region Serialization

		/// <summary>
		/// Accepts any schema version and leaves the dictionary unchanged.
		/// </summary>
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{
		}

		/// <summary>
		/// Properties are set one by one, so an exception on a later column leaves the earlier ones
		/// already changed.
		/// </summary>
		[UnityEngine.Scripting.PreserveAttribute]
		public override void Init(System.Collections.IDictionary dict)
		{
			// ID is required; every other key is optional and a missing or null value reads as
			// the default (0, false, null, an empty guard). Booleans go through bool.Parse, so
			// they are stored as true/false, not 1/0.
			ID = uint.Parse(dict["ID"].ToString());
			// Each value goes through ToString before parsing, so a boxed long from ToDict, e.g.
			// 3L, parses as "3"; a value outside the target range, such as 5000000000 for an int
			// column, makes Parse throw OverflowException.
			BattleType = (Mana.Model.Battle.BattleType)(dict.Contains("BattleType") && dict["BattleType"] != null ? int.Parse(dict["BattleType"].ToString()) : 0);
			// uint.Parse throws on a negative value such as -1, so unsigned columns need
			// non-negative data.
			BattleId = dict.Contains("BattleId") && dict["BattleId"] != null ? uint.Parse(dict["BattleId"].ToString()) : 0u;
			PlayerSide = dict.Contains("PlayerSide") && dict["PlayerSide"] != null ? int.Parse(dict["PlayerSide"].ToString()) : 0;
			FieldIndex = dict.Contains("FieldIndex") && dict["FieldIndex"] != null ? int.Parse(dict["FieldIndex"].ToString()) : 0;
			CardId = dict.Contains("CardId") && dict["CardId"] != null ? uint.Parse(dict["CardId"].ToString()) : 0u;
			TerrainCardId = dict.Contains("TerrainCardId") && dict["TerrainCardId"] != null ? uint.Parse(dict["TerrainCardId"].ToString()) : 0u;
			SkillId = dict.Contains("SkillId") && dict["SkillId"] != null ? uint.Parse(dict["SkillId"].ToString()) : 0u;
			HasSummonSick = dict.Contains("HasSummonSick") && dict["HasSummonSick"] != null ? bool.Parse(dict["HasSummonSick"].ToString()) : false;
			Damage = dict.Contains("Damage") && dict["Damage"] != null ? int.Parse(dict["Damage"].ToString()) : 0;
			AddAttack = dict.Contains("AddAttack") && dict["AddAttack"] != null ? int.Parse(dict["AddAttack"].ToString()) : 0;
			AddLife = dict.Contains("AddLife") && dict["AddLife"] != null ? int.Parse(dict["AddLife"].ToString()) : 0;
			Status = dict.Contains("Status") && dict["Status"] != null ? int.Parse(dict["Status"].ToString()) : 0;
			SelfInitialMana = dict.Contains("SelfInitialMana") && dict["SelfInitialMana"] != null ? int.Parse(dict["SelfInitialMana"].ToString()) : 0;
			SelfInitialMaxMana = dict.Contains("SelfInitialMaxMana") && dict["SelfInitialMaxMana"] != null ? int.Parse(dict["SelfInitialMaxMana"].ToString()) : 0;
			OpponentInitialMana = dict.Contains("OpponentInitialMana") && dict["OpponentInitialMana"] != null ? int.Parse(dict["OpponentInitialMana"].ToString()) : 0;
			OpponentInitialMaxMana = dict.Contains("OpponentInitialMaxMana") && dict["OpponentInitialMaxMana"] != null ? int.Parse(dict["OpponentInitialMaxMana"].ToString()) : 0;
			SelfInitialHands = dict.Contains("SelfInitialHands") && dict["SelfInitialHands"] != null ? int.Parse(dict["SelfInitialHands"].ToString()) : 0;
			// A key present with a null value reads as the default, the same as a missing key; a
			// value that is not a number, such as "abc", throws FormatException.
			OpponentInitialHands = dict.Contains("OpponentInitialHands") && dict["OpponentInitialHands"] != null ? int.Parse(dict["OpponentInitialHands"].ToString()) : 0;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["BattleType"] = (int)BattleType;
			dict["BattleId"] = (long)BattleId;
			// Widening an int to long keeps its sign, so the round trip holds: -2 is stored as
			// -2L, its text "-2" goes back through int.Parse, and -2 returns.
			dict["PlayerSide"] = (long)PlayerSide;
			dict["FieldIndex"] = (long)FieldIndex;
			dict["CardId"] = (long)CardId;
			dict["TerrainCardId"] = (long)TerrainCardId;
			dict["SkillId"] = (long)SkillId;
			// Stored as a bool, whose ToString gives "True" or "False", which bool.Parse in Init
			// reads back.
			dict["HasSummonSick"] = HasSummonSick;
			dict["Damage"] = (long)Damage;
			dict["AddAttack"] = (long)AddAttack;
			dict["AddLife"] = (long)AddLife;
			dict["Status"] = (long)Status;
			dict["SelfInitialMana"] = (long)SelfInitialMana;
			dict["SelfInitialMaxMana"] = (long)SelfInitialMaxMana;
			dict["OpponentInitialMana"] = (long)OpponentInitialMana;
			dict["OpponentInitialMaxMana"] = (long)OpponentInitialMaxMana;
			dict["SelfInitialHands"] = (long)SelfInitialHands;
			dict["OpponentInitialHands"] = (long)OpponentInitialHands;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.InitPlacementMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

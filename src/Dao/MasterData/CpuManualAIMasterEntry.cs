/*
 * Holds one row of a master table as ten typed fields plus ID, which this class does not declare:
 * unsigned ids, signed counts and indexes, and four enum fields. Init fills the fields from a
 * loosely typed dictionary by turning each value to text and parsing it. ToDict writes them back
 * into a fresh dictionary, and Clone chains the two, so a copy holds only the keys both methods
 * share. Setters are protected, so outside code changes a row only through Init.
 */
#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// CpuManualAIのエントリーレコードを格納するクラス。
	/// </summary>
	public class CpuManualAIMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		/// <summary>
		/// Leaves every field at its type default: 0 for the numbers and the enum value 0 for each
		/// enum.
		/// </summary>
		public CpuManualAIMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

		}

		/// <summary>
		/// Sets no field itself; the fields hold only what the base constructor does with the
		/// dictionary.
		/// </summary>
		public CpuManualAIMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public uint AILogicId { get; protected set; }

		public int TurnNum { get; protected set; }

		public Mana.Model.Battle.ManualAIType ManualAIType { get; protected set; }

		public uint CardId { get; protected set; }

		public int FieldIndex { get; protected set; }

		public Mana.Model.Battle.ManualAIDropTargetType DropTargetType { get; protected set; }

		public Mana.Model.Battle.ManualAIChoiceSideType ChoiceSideType { get; protected set; }

		public Mana.Model.Battle.ManualAIChoiceTargetType ChoiceTargetType { get; protected set; }

		public int ChoiceIndex { get; protected set; }

		public int Value { get; protected set; }

		#endregion

		#region Serialization

		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{
		}

		/// <summary>
		/// Marked so Unity's managed code stripping keeps the method in builds.
		/// </summary>
		[UnityEngine.Scripting.PreserveAttribute]
		public override void Init(System.Collections.IDictionary dict)
		{
			// ID is required; every other key is optional and a missing or null value reads as
			// the default (0, false, null, an empty guard). Booleans go through bool.Parse, so
			// they are stored as true/false, not 1/0.
			ID = uint.Parse(dict["ID"].ToString());
			// uint.Parse throws on text outside 0 to 4294967295, so a value such as -1 stops the
			// whole row load rather than defaulting to 0.
			AILogicId = dict.Contains("AILogicId") && dict["AILogicId"] != null ? uint.Parse(dict["AILogicId"].ToString()) : 0u;
			TurnNum = dict.Contains("TurnNum") && dict["TurnNum"] != null ? int.Parse(dict["TurnNum"].ToString()) : 0;
			// The parsed int is cast straight to the enum with no check, so a number that matches
			// no enum member, say 99, is stored as is.
			ManualAIType = (Mana.Model.Battle.ManualAIType)(dict.Contains("ManualAIType") && dict["ManualAIType"] != null ? int.Parse(dict["ManualAIType"].ToString()) : 0);
			CardId = dict.Contains("CardId") && dict["CardId"] != null ? uint.Parse(dict["CardId"].ToString()) : 0u;
			FieldIndex = dict.Contains("FieldIndex") && dict["FieldIndex"] != null ? int.Parse(dict["FieldIndex"].ToString()) : 0;
			DropTargetType = (Mana.Model.Battle.ManualAIDropTargetType)(dict.Contains("DropTargetType") && dict["DropTargetType"] != null ? int.Parse(dict["DropTargetType"].ToString()) : 0);
			ChoiceSideType = (Mana.Model.Battle.ManualAIChoiceSideType)(dict.Contains("ChoiceSideType") && dict["ChoiceSideType"] != null ? int.Parse(dict["ChoiceSideType"].ToString()) : 0);
			ChoiceTargetType = (Mana.Model.Battle.ManualAIChoiceTargetType)(dict.Contains("ChoiceTargetType") && dict["ChoiceTargetType"] != null ? int.Parse(dict["ChoiceTargetType"].ToString()) : 0);
			ChoiceIndex = dict.Contains("ChoiceIndex") && dict["ChoiceIndex"] != null ? int.Parse(dict["ChoiceIndex"].ToString()) : 0;
			Value = dict.Contains("Value") && dict["Value"] != null ? int.Parse(dict["Value"].ToString()) : 0;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["AILogicId"] = (long)AILogicId;
			dict["TurnNum"] = (long)TurnNum;
			dict["ManualAIType"] = (int)ManualAIType;
			dict["CardId"] = (long)CardId;
			dict["FieldIndex"] = (long)FieldIndex;
			dict["DropTargetType"] = (int)DropTargetType;
			dict["ChoiceSideType"] = (int)ChoiceSideType;
			dict["ChoiceTargetType"] = (int)ChoiceTargetType;
			dict["ChoiceIndex"] = (long)ChoiceIndex;
			dict["Value"] = (long)Value;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			// Copies by building a new entry from this entry's ToDict output, so a field that
			// ToDict does not write cannot reach the copy.
			return new Mana.Dao.MasterData.CpuManualAIMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

/*
 * Holds one row of the rank-match reward table: RankMatchId, MinOrder, MaxOrder, RankId, a card-ID
 * string and six ItemType/Num/Id groups, each value wrapped in a guard type. The parameterless
 * constructor gives each property an empty guard. Init fills the properties from a dictionary
 * keyed by property name, and ToDict writes those same keys back. Clone joins the two by passing
 * ToDict output to the dictionary constructor, so a key added to only one of Init or ToDict is
 * lost in copies.
 */
#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// RankMatchRewardのエントリーレコードを格納するクラス。
	/// CardIdList is the card IDs as one string, as the table holds it.
	/// </summary>
	public class RankMatchRewardMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		/// <summary>
		/// Builds an entry without a dictionary; ID is not assigned here.
		/// </summary>
		public RankMatchRewardMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.
			RankMatchId = new GuardProperty.GuardUint();
			MinOrder = new GuardProperty.GuardUint();
			MaxOrder = new GuardProperty.GuardUint();
			RankId = new GuardProperty.GuardUint();
			CardIdList = new GuardProperty.GuardString();
			ItemType1 = new GuardProperty.GuardUint();
			Num1 = new GuardProperty.GuardUint();
			Id1 = new GuardProperty.GuardUint();
			ItemType2 = new GuardProperty.GuardUint();
			Num2 = new GuardProperty.GuardUint();
			Id2 = new GuardProperty.GuardUint();
			ItemType3 = new GuardProperty.GuardUint();
			Num3 = new GuardProperty.GuardUint();
			Id3 = new GuardProperty.GuardUint();
			ItemType4 = new GuardProperty.GuardUint();
			Num4 = new GuardProperty.GuardUint();
			Id4 = new GuardProperty.GuardUint();
			ItemType5 = new GuardProperty.GuardUint();
			Num5 = new GuardProperty.GuardUint();
			Id5 = new GuardProperty.GuardUint();
			ItemType6 = new GuardProperty.GuardUint();
			Num6 = new GuardProperty.GuardUint();
			Id6 = new GuardProperty.GuardUint();
		}

		/// <summary>
		/// Adds no work of its own; whatever is done with dict happens in the base constructor.
		/// </summary>
		public RankMatchRewardMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		/// <summary>
		/// Init and the parameterless constructor each assign every property, so after either one
		/// none of them is null.
		/// </summary>
		public GuardProperty.GuardUint RankMatchId { get; protected set; }

		public GuardProperty.GuardUint MinOrder { get; protected set; }

		public GuardProperty.GuardUint MaxOrder { get; protected set; }

		public GuardProperty.GuardUint RankId { get; protected set; }

		/// <summary>
		/// Init keeps the value's ToString text whole; nothing here splits it into separate IDs.
		/// </summary>
		public GuardProperty.GuardString CardIdList { get; protected set; }

		/// <summary>
		/// ItemType, Num and Id with the same digit are declared, parsed and written together, for
		/// digits 1 to 6.
		/// </summary>
		public GuardProperty.GuardUint ItemType1 { get; protected set; }

		public GuardProperty.GuardUint Num1 { get; protected set; }

		public GuardProperty.GuardUint Id1 { get; protected set; }

		public GuardProperty.GuardUint ItemType2 { get; protected set; }

		public GuardProperty.GuardUint Num2 { get; protected set; }

		public GuardProperty.GuardUint Id2 { get; protected set; }

		public GuardProperty.GuardUint ItemType3 { get; protected set; }

		public GuardProperty.GuardUint Num3 { get; protected set; }

		public GuardProperty.GuardUint Id3 { get; protected set; }

		public GuardProperty.GuardUint ItemType4 { get; protected set; }

		public GuardProperty.GuardUint Num4 { get; protected set; }

		public GuardProperty.GuardUint Id4 { get; protected set; }

		public GuardProperty.GuardUint ItemType5 { get; protected set; }

		public GuardProperty.GuardUint Num5 { get; protected set; }

		public GuardProperty.GuardUint Id5 { get; protected set; }

		public GuardProperty.GuardUint ItemType6 { get; protected set; }

		public GuardProperty.GuardUint Num6 { get; protected set; }

		public GuardProperty.GuardUint Id6 { get; protected set; }

		#endregion

		#region Serialization

		/// <summary>
		/// Makes no change to dict for any schema version.
		/// </summary>
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{
		}

		/// <summary>
		/// PreserveAttribute keeps Unity's managed code stripping from removing this override. ID
		/// is read without a Contains check, so an absent or null ID makes the call throw. Text
		/// that is not a number, or lies outside 0 to 4294967295, also makes uint.Parse throw.
		/// </summary>
		[UnityEngine.Scripting.PreserveAttribute]
		public override void Init(System.Collections.IDictionary dict)
		{
			// ID is required; every other key is optional and a missing or null value reads as
			// the default (0, false, null, an empty guard). Booleans go through bool.Parse, so
			// they are stored as true/false, not 1/0.
			ID = uint.Parse(dict["ID"].ToString());
			// A key present with a null value is handled like an absent key and gets a fresh empty
			// guard, which keeps ToString from being called on null. For a dict holding only ID 5,
			// ID becomes 5 and every guard is empty.
			RankMatchId = dict.Contains("RankMatchId") && dict["RankMatchId"] != null ? GuardProperty.GuardUint.Parse(dict["RankMatchId"].ToString()) : new GuardProperty.GuardUint();
			MinOrder = dict.Contains("MinOrder") && dict["MinOrder"] != null ? GuardProperty.GuardUint.Parse(dict["MinOrder"].ToString()) : new GuardProperty.GuardUint();
			MaxOrder = dict.Contains("MaxOrder") && dict["MaxOrder"] != null ? GuardProperty.GuardUint.Parse(dict["MaxOrder"].ToString()) : new GuardProperty.GuardUint();
			RankId = dict.Contains("RankId") && dict["RankId"] != null ? GuardProperty.GuardUint.Parse(dict["RankId"].ToString()) : new GuardProperty.GuardUint();
			CardIdList = dict.Contains("CardIdList") && dict["CardIdList"] != null ? GuardProperty.GuardString.Parse(dict["CardIdList"].ToString()) : new GuardProperty.GuardString();
			ItemType1 = dict.Contains("ItemType1") && dict["ItemType1"] != null ? GuardProperty.GuardUint.Parse(dict["ItemType1"].ToString()) : new GuardProperty.GuardUint();
			Num1 = dict.Contains("Num1") && dict["Num1"] != null ? GuardProperty.GuardUint.Parse(dict["Num1"].ToString()) : new GuardProperty.GuardUint();
			Id1 = dict.Contains("Id1") && dict["Id1"] != null ? GuardProperty.GuardUint.Parse(dict["Id1"].ToString()) : new GuardProperty.GuardUint();
			ItemType2 = dict.Contains("ItemType2") && dict["ItemType2"] != null ? GuardProperty.GuardUint.Parse(dict["ItemType2"].ToString()) : new GuardProperty.GuardUint();
			Num2 = dict.Contains("Num2") && dict["Num2"] != null ? GuardProperty.GuardUint.Parse(dict["Num2"].ToString()) : new GuardProperty.GuardUint();
			Id2 = dict.Contains("Id2") && dict["Id2"] != null ? GuardProperty.GuardUint.Parse(dict["Id2"].ToString()) : new GuardProperty.GuardUint();
			ItemType3 = dict.Contains("ItemType3") && dict["ItemType3"] != null ? GuardProperty.GuardUint.Parse(dict["ItemType3"].ToString()) : new GuardProperty.GuardUint();
			Num3 = dict.Contains("Num3") && dict["Num3"] != null ? GuardProperty.GuardUint.Parse(dict["Num3"].ToString()) : new GuardProperty.GuardUint();
			Id3 = dict.Contains("Id3") && dict["Id3"] != null ? GuardProperty.GuardUint.Parse(dict["Id3"].ToString()) : new GuardProperty.GuardUint();
			ItemType4 = dict.Contains("ItemType4") && dict["ItemType4"] != null ? GuardProperty.GuardUint.Parse(dict["ItemType4"].ToString()) : new GuardProperty.GuardUint();
			Num4 = dict.Contains("Num4") && dict["Num4"] != null ? GuardProperty.GuardUint.Parse(dict["Num4"].ToString()) : new GuardProperty.GuardUint();
			Id4 = dict.Contains("Id4") && dict["Id4"] != null ? GuardProperty.GuardUint.Parse(dict["Id4"].ToString()) : new GuardProperty.GuardUint();
			ItemType5 = dict.Contains("ItemType5") && dict["ItemType5"] != null ? GuardProperty.GuardUint.Parse(dict["ItemType5"].ToString()) : new GuardProperty.GuardUint();
			Num5 = dict.Contains("Num5") && dict["Num5"] != null ? GuardProperty.GuardUint.Parse(dict["Num5"].ToString()) : new GuardProperty.GuardUint();
			Id5 = dict.Contains("Id5") && dict["Id5"] != null ? GuardProperty.GuardUint.Parse(dict["Id5"].ToString()) : new GuardProperty.GuardUint();
			ItemType6 = dict.Contains("ItemType6") && dict["ItemType6"] != null ? GuardProperty.GuardUint.Parse(dict["ItemType6"].ToString()) : new GuardProperty.GuardUint();
			Num6 = dict.Contains("Num6") && dict["Num6"] != null ? GuardProperty.GuardUint.Parse(dict["Num6"].ToString()) : new GuardProperty.GuardUint();
			Id6 = dict.Contains("Id6") && dict["Id6"] != null ? GuardProperty.GuardUint.Parse(dict["Id6"].ToString()) : new GuardProperty.GuardUint();
		}

		/// <summary>
		/// PreserveAttribute keeps this override through stripping as well. The result uses exactly
		/// the keys Init reads, ID included.
		/// </summary>
		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			// Widening uint to long loses nothing. For example, 4294967295 is written as
			// 4294967295L, and its ToString text is accepted by uint.Parse in Init.
			dict["ID"] = (long)ID;
			// Each guard goes through its uint conversion first and is then widened to long, as ID
			// is.
			dict["RankMatchId"] = (long)(uint)RankMatchId;
			dict["MinOrder"] = (long)(uint)MinOrder;
			dict["MaxOrder"] = (long)(uint)MaxOrder;
			dict["RankId"] = (long)(uint)RankId;
			// The guard goes through its string conversion and is stored as text.
			dict["CardIdList"] = (string)CardIdList;
			dict["ItemType1"] = (long)(uint)ItemType1;
			dict["Num1"] = (long)(uint)Num1;
			dict["Id1"] = (long)(uint)Id1;
			dict["ItemType2"] = (long)(uint)ItemType2;
			dict["Num2"] = (long)(uint)Num2;
			dict["Id2"] = (long)(uint)Id2;
			dict["ItemType3"] = (long)(uint)ItemType3;
			dict["Num3"] = (long)(uint)Num3;
			dict["Id3"] = (long)(uint)Id3;
			dict["ItemType4"] = (long)(uint)ItemType4;
			dict["Num4"] = (long)(uint)Num4;
			dict["Id4"] = (long)(uint)Id4;
			dict["ItemType5"] = (long)(uint)ItemType5;
			dict["Num5"] = (long)(uint)Num5;
			dict["Id5"] = (long)(uint)Id5;
			dict["ItemType6"] = (long)(uint)ItemType6;
			dict["Num6"] = (long)(uint)Num6;
			dict["Id6"] = (long)(uint)Id6;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			// The copy holds only what ToDict writes, rebuilt through the dictionary constructor.
			return new Mana.Dao.MasterData.RankMatchRewardMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

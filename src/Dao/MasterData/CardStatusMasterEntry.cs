/*
 * Holds one card status row, covering deck rules, numeric stats, two enums and three skill slots,
 * and converts it to and from a loosely typed dictionary. Init parses every value from its
 * ToString text. ToDict writes numbers as long, enums as int and flags as bool, all forms Init can
 * parse back. Clone builds its copy from ToDict's output, so the copy and this entry share no
 * mutable state.
 */
#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// CardStatusのエントリーレコードを格納するクラス。
	/// A skill ID of 0 is an empty slot.
	/// </summary>
	public class CardStatusMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		/// <summary>
		/// Numbers and enums start at 0 and flags at false; this type has no guarded or list fields
		/// to set up.
		/// </summary>
		public CardStatusMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

		}

		public CardStatusMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public uint AllianceId { get; protected set; }

		public uint Rarity { get; protected set; }

		public bool IsUserUnusable { get; protected set; }

		public bool IsUnsearchable { get; protected set; }

		/// <summary>
		/// Signed, unlike the uint stats, so a negative value parses without error and round-trips
		/// as a negative long.
		/// </summary>
		public int MaxNumInDeck { get; protected set; }

		public uint Power { get; protected set; }

		public uint Toughness { get; protected set; }

		public uint Cost { get; protected set; }

		public Mana.Model.Card.ElementType Element { get; protected set; }

		public Mana.Model.Card.CardType CardType { get; protected set; }

		public uint ValidDeckGuardianId { get; protected set; }

		public uint TribeId { get; protected set; }

		public uint SkillId1 { get; protected set; }

		public uint SkillId2 { get; protected set; }

		public uint SkillId3 { get; protected set; }

		/// <summary>
		/// A number, not a flag: it is parsed with uint.Parse and written back as long. A row value
		/// of true or false therefore throws a FormatException in Init.
		/// </summary>
		public uint IsBanned { get; protected set; }

		#endregion

		#region Serialization

		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override void Init(System.Collections.IDictionary dict)
		{
			// ID is required; every other key is optional and a missing or null value reads as
			// the default (0, false, null, an empty guard). Booleans go through bool.Parse, so
			// they are stored as true/false, not 1/0.
			ID = uint.Parse(dict["ID"].ToString());
			AllianceId = dict.Contains("AllianceId") && dict["AllianceId"] != null ? uint.Parse(dict["AllianceId"].ToString()) : 0u;
			Rarity = dict.Contains("Rarity") && dict["Rarity"] != null ? uint.Parse(dict["Rarity"].ToString()) : 0u;
			// bool.Parse accepts True or False in any letter case; a numeric 1 or 0 throws a
			// FormatException.
			IsUserUnusable = dict.Contains("IsUserUnusable") && dict["IsUserUnusable"] != null ? bool.Parse(dict["IsUserUnusable"].ToString()) : false;
			IsUnsearchable = dict.Contains("IsUnsearchable") && dict["IsUnsearchable"] != null ? bool.Parse(dict["IsUnsearchable"].ToString()) : false;
			MaxNumInDeck = dict.Contains("MaxNumInDeck") && dict["MaxNumInDeck"] != null ? int.Parse(dict["MaxNumInDeck"].ToString()) : 0;
			// Power, Toughness and Cost are unsigned, so a negative value such as -1 throws an
			// OverflowException and Init stops at that field.
			Power = dict.Contains("Power") && dict["Power"] != null ? uint.Parse(dict["Power"].ToString()) : 0u;
			Toughness = dict.Contains("Toughness") && dict["Toughness"] != null ? uint.Parse(dict["Toughness"].ToString()) : 0u;
			Cost = dict.Contains("Cost") && dict["Cost"] != null ? uint.Parse(dict["Cost"].ToString()) : 0u;
			// The int is cast with no range check, so a number with no matching enum member is
			// kept as it is, and a missing key gives the member with value 0. For example, 3L in
			// the row becomes "3", then 3, then (ElementType)3.
			Element = (Mana.Model.Card.ElementType)(dict.Contains("Element") && dict["Element"] != null ? int.Parse(dict["Element"].ToString()) : 0);
			CardType = (Mana.Model.Card.CardType)(dict.Contains("CardType") && dict["CardType"] != null ? int.Parse(dict["CardType"].ToString()) : 0);
			ValidDeckGuardianId = dict.Contains("ValidDeckGuardianId") && dict["ValidDeckGuardianId"] != null ? uint.Parse(dict["ValidDeckGuardianId"].ToString()) : 0u;
			TribeId = dict.Contains("TribeId") && dict["TribeId"] != null ? uint.Parse(dict["TribeId"].ToString()) : 0u;
			SkillId1 = dict.Contains("SkillId1") && dict["SkillId1"] != null ? uint.Parse(dict["SkillId1"].ToString()) : 0u;
			SkillId2 = dict.Contains("SkillId2") && dict["SkillId2"] != null ? uint.Parse(dict["SkillId2"].ToString()) : 0u;
			SkillId3 = dict.Contains("SkillId3") && dict["SkillId3"] != null ? uint.Parse(dict["SkillId3"].ToString()) : 0u;
			IsBanned = dict.Contains("IsBanned") && dict["IsBanned"] != null ? uint.Parse(dict["IsBanned"].ToString()) : 0u;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["AllianceId"] = (long)AllianceId;
			dict["Rarity"] = (long)Rarity;
			dict["IsUserUnusable"] = IsUserUnusable;
			dict["IsUnsearchable"] = IsUnsearchable;
			dict["MaxNumInDeck"] = (long)MaxNumInDeck;
			dict["Power"] = (long)Power;
			dict["Toughness"] = (long)Toughness;
			dict["Cost"] = (long)Cost;
			// Enums go out as int while other numbers go out as long; Init reads both the same
			// way, through ToString and then int.Parse.
			dict["Element"] = (int)Element;
			dict["CardType"] = (int)CardType;
			dict["ValidDeckGuardianId"] = (long)ValidDeckGuardianId;
			dict["TribeId"] = (long)TribeId;
			dict["SkillId1"] = (long)SkillId1;
			dict["SkillId2"] = (long)SkillId2;
			dict["SkillId3"] = (long)SkillId3;
			dict["IsBanned"] = (long)IsBanned;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			// The copy carries only the keys ToDict writes, with enums as int and flags as bool,
			// so every value parses back through Init.
			return new Mana.Dao.MasterData.CardStatusMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

/*
 * Holds one card row in properties that only this class and its subclasses can set, and converts
 * the row to and from a loosely typed dictionary. Init parses each value from its ToString text,
 * so a row may give numbers as any numeric type or as strings. ToDict writes values back as long,
 * bool or string, and Init can parse all of these again. Clone builds its copy from ToDict's
 * output.
 */
#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// Cardのエントリーレコードを格納するクラス。
	/// </summary>
	public class CardMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		/// <summary>
		/// Leaves strings null and numbers at zero; this type has no guarded or list fields to set
		/// up.
		/// </summary>
		public CardMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

		}

		public CardMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public uint CardStatusId { get; protected set; }

		public bool IsGolden { get; protected set; }

		public int DustNumForBuy { get; protected set; }

		public int DustNumForSell { get; protected set; }

		public uint ImageId { get; protected set; }

		public uint SummonAnimationId { get; protected set; }

		public uint FlavorTextVoiceId { get; protected set; }

		public uint ExpansionId { get; protected set; }

		public uint SerialId { get; protected set; }

		/// <summary>
		/// Kept as text: Init stores whatever ToString gives and does no date parsing.
		/// </summary>
		public string ReleaseDate { get; protected set; }

		public string AttackVoiceName { get; protected set; }

		public string SummonVoiceName { get; protected set; }

		public string DeathVoiceName { get; protected set; }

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
			// uint.Parse throws an OverflowException for negative text or values above 4294967295.
			// For example, a row value of -1 stops Init here, after the earlier fields have
			// already been assigned.
			CardStatusId = dict.Contains("CardStatusId") && dict["CardStatusId"] != null ? uint.Parse(dict["CardStatusId"].ToString()) : 0u;
			// bool.Parse accepts True or False in any letter case, which covers the text of a
			// boxed bool; 1 or 0 throws a FormatException.
			IsGolden = dict.Contains("IsGolden") && dict["IsGolden"] != null ? bool.Parse(dict["IsGolden"].ToString()) : false;
			// Signed, so negatives are accepted: -5 in the row gives -5 here and -5L from ToDict.
			DustNumForBuy = dict.Contains("DustNumForBuy") && dict["DustNumForBuy"] != null ? int.Parse(dict["DustNumForBuy"].ToString()) : 0;
			DustNumForSell = dict.Contains("DustNumForSell") && dict["DustNumForSell"] != null ? int.Parse(dict["DustNumForSell"].ToString()) : 0;
			ImageId = dict.Contains("ImageId") && dict["ImageId"] != null ? uint.Parse(dict["ImageId"].ToString()) : 0u;
			SummonAnimationId = dict.Contains("SummonAnimationId") && dict["SummonAnimationId"] != null ? uint.Parse(dict["SummonAnimationId"].ToString()) : 0u;
			FlavorTextVoiceId = dict.Contains("FlavorTextVoiceId") && dict["FlavorTextVoiceId"] != null ? uint.Parse(dict["FlavorTextVoiceId"].ToString()) : 0u;
			ExpansionId = dict.Contains("ExpansionId") && dict["ExpansionId"] != null ? uint.Parse(dict["ExpansionId"].ToString()) : 0u;
			SerialId = dict.Contains("SerialId") && dict["SerialId"] != null ? uint.Parse(dict["SerialId"].ToString()) : 0u;
			// Any object is accepted and kept as its ToString text; only a missing key or a null
			// value gives null.
			ReleaseDate = dict.Contains("ReleaseDate") && dict["ReleaseDate"] != null ? dict["ReleaseDate"].ToString() : null;
			AttackVoiceName = dict.Contains("AttackVoiceName") && dict["AttackVoiceName"] != null ? dict["AttackVoiceName"].ToString() : null;
			SummonVoiceName = dict.Contains("SummonVoiceName") && dict["SummonVoiceName"] != null ? dict["SummonVoiceName"].ToString() : null;
			DeathVoiceName = dict.Contains("DeathVoiceName") && dict["DeathVoiceName"] != null ? dict["DeathVoiceName"].ToString() : null;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			// Widening to long loses nothing for these uint and int fields. For example,
			// 4000000000u becomes 4000000000L and parses back to the same uint.
			dict["ID"] = (long)ID;
			dict["CardStatusId"] = (long)CardStatusId;
			dict["IsGolden"] = IsGolden;
			dict["DustNumForBuy"] = (long)DustNumForBuy;
			dict["DustNumForSell"] = (long)DustNumForSell;
			dict["ImageId"] = (long)ImageId;
			dict["SummonAnimationId"] = (long)SummonAnimationId;
			dict["FlavorTextVoiceId"] = (long)FlavorTextVoiceId;
			dict["ExpansionId"] = (long)ExpansionId;
			dict["SerialId"] = (long)SerialId;
			// Null strings are written as null, and Init reads a null value back as null, so they
			// survive a round trip.
			dict["ReleaseDate"] = ReleaseDate;
			dict["AttackVoiceName"] = AttackVoiceName;
			dict["SummonVoiceName"] = SummonVoiceName;
			dict["DeathVoiceName"] = DeathVoiceName;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			// The copy carries only the keys ToDict writes, so its values come from this entry's
			// current properties.
			return new Mana.Dao.MasterData.CardMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

/*
 * A record for one CPU opponent, loaded from and saved to a string-keyed dictionary. Init parses
 * each value from its string form, so a number, enum or boolean may arrive as any type whose
 * ToString parses. ToDict writes integers back as long and enums as int. Clone makes a round trip
 * through ToDict and the dictionary constructor.
 */
using TeldaRel.Transaction;
using Mana.Model.Battle;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	public class PvpCpuMasterEntry : DaoEntry, ISchemaConvertible
	{
		public BattleType BattleType
		{
			get;
			protected set;
		}

		public uint BattleId
		{
			get;
			protected set;
		}

		public string CpuName
		{
			get;
			protected set;
		}

		public uint TitleId
		{
			get;
			protected set;
		}

		public uint RankId
		{
			get;
			protected set;
		}

		public int Rate
		{
			get;
			protected set;
		}

		public AILogicType AILogicType
		{
			get;
			protected set;
		}

		public uint AILogicId
		{
			get;
			protected set;
		}

		public uint GuardianId
		{
			get;
			protected set;
		}

		public uint[] CardIds
		{
			get;
			protected set;
		}

		public bool IsValid
		{
			get;
			protected set;
		}

		public PvpCpuMasterEntry()
		{
		}

		public PvpCpuMasterEntry(IDictionary dict) : base(dict)
		{
		}

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
		{
		}

		[Preserve]
		public override void Init(IDictionary dict)
		{
			this.ID = uint.Parse(dict["ID"].ToString());
			// BattleType, BattleId and AILogicId are optional: a missing key or a null value gives
			// 0. The other numeric and boolean keys are parsed without a check, so a missing or
			// null value throws.
			this.BattleType = (BattleType)((dict.Contains("BattleType") && dict["BattleType"] != null) ? int.Parse(dict["BattleType"].ToString()) : 0);
			this.BattleId = (dict.Contains("BattleId") && dict["BattleId"] != null) ? uint.Parse(dict["BattleId"].ToString()) : 0U;
			// A non-string value leaves CpuName null rather than throwing.
			this.CpuName = (dict["CpuName"] as string);
			this.TitleId = uint.Parse(dict["TitleId"].ToString());
			this.RankId = uint.Parse(dict["RankId"].ToString());
			this.Rate = int.Parse(dict["Rate"].ToString());
			this.AILogicType = (AILogicType)int.Parse(dict["AILogicType"].ToString());
			this.AILogicId = (dict.Contains("AILogicId") && dict["AILogicId"] != null) ? uint.Parse(dict["AILogicId"].ToString()) : 0U;
			this.GuardianId = uint.Parse(dict["GuardianId"].ToString());
			IList cardIds = (IList)dict["CardIds"];
			// Null card ids are skipped. A missing CardIds key or a non-list value throws.
			this.CardIds = cardIds.OfType<object>().Select((object value) => (value != null) ? uint.Parse(value.ToString()) : 0U).ToArray();
			// bool.Parse accepts only True or False, in any case, so a stored 1 or 0 throws.
			this.IsValid = bool.Parse(dict["IsValid"].ToString());
		}

		[Preserve]
		public override IDictionary ToDict()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["ID"] = (long)this.ID;
			dictionary["BattleType"] = (int)this.BattleType;
			dictionary["BattleId"] = (long)this.BattleId;
			dictionary["CpuName"] = this.CpuName;
			dictionary["TitleId"] = (long)this.TitleId;
			dictionary["RankId"] = (long)this.RankId;
			dictionary["Rate"] = (long)this.Rate;
			dictionary["AILogicType"] = (int)this.AILogicType;
			dictionary["AILogicId"] = (long)this.AILogicId;
			dictionary["GuardianId"] = (long)this.GuardianId;
			// Card ids are written as a long array, and Init reads them back through IList, which
			// an array satisfies, so Clone makes the round trip.
			dictionary["CardIds"] = this.CardIds.Select((uint value) => (long)value).ToArray();
			dictionary["IsValid"] = this.IsValid;
			return dictionary;
		}

		[Preserve]
		public override DaoEntry Clone()
		{
			return new PvpCpuMasterEntry(this.ToDict());
		}
	}
}

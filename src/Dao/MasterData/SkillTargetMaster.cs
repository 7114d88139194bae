/*
 * Maps rows of skill-target master data between dictionaries and SkillTargetMasterEntry objects,
 * with the same pattern as the skill table: a collection that clones through ToDict, and an entry
 * that parses in Init and serializes in ToDict. Most target fields are required, because Init
 * reads ID, Type, Side, Place, the four flags and Num with no presence or null check. Only Select,
 * Condition and Arg1 to Arg6 fall back to defaults, and ToDict writes all seventeen keys back, so
 * a cloned row keeps its required fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Scripting;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// Collection of SkillTargetMasterEntry rows; CloneRaw copies it by rebuilding from its own
	/// ToDict output.
	/// </summary>
	public class SkillTargetMaster : MasterDaoBase<SkillTargetMasterEntry>
	{
		public SkillTargetMaster(IList list) : base(list) {
		}

		public SkillTargetMaster(IDictionary dict) : base(dict) {
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw() { return new SkillTargetMaster(ToDict()); }
	}

	public class SkillTargetMasterEntry : DaoEntry, ISchemaConvertible
	{
		/// <summary>
		/// Sets ID through a fresh GuardUint and gives every Guard property a new instance, so an
		/// entry made without data has no null Guard objects; the enum properties keep their zero
		/// defaults.
		/// </summary>
		public SkillTargetMasterEntry()
		{
			ID = (uint)new GuardProperty.GuardUint();
			IsUnit = new GuardProperty.GuardBool();
			IsTerrain = new GuardProperty.GuardBool();
			IsCell = new GuardProperty.GuardBool();
			IsPlayer = new GuardProperty.GuardBool();
			Condition = new GuardProperty.GuardString();
			Arg1 = new GuardProperty.GuardInt();
			Arg2 = new GuardProperty.GuardInt();
			Arg3 = new GuardProperty.GuardInt();
			Arg4 = new GuardProperty.GuardInt();
			Arg5 = new GuardProperty.GuardInt();
			Arg6 = new GuardProperty.GuardInt();
		}

		public SkillTargetMasterEntry(IDictionary dict) : base(dict) {
		}

		public Model.Battle.Skill.SkillTargetType Type { get; protected set; }
		public Model.Battle.Skill.SkillTargetSelectType Select { get; protected set; }
		public Model.Battle.Skill.SkillTargetSideType Side { get; protected set; }
		public Model.Battle.Skill.SkillTargetPlaceType Place { get; protected set; }
		public GuardProperty.GuardBool IsUnit { get; protected set; }
		public GuardProperty.GuardBool IsTerrain { get; protected set; }
		public GuardProperty.GuardBool IsCell { get; protected set; }
		public GuardProperty.GuardBool IsPlayer { get; protected set; }
		public Model.Battle.Skill.SkillTargetNumType Num { get; protected set; }
		public GuardProperty.GuardString Condition { get; protected set; }
		public GuardProperty.GuardInt Arg1 { get; protected set; }
		public GuardProperty.GuardInt Arg2 { get; protected set; }
		public GuardProperty.GuardInt Arg3 { get; protected set; }
		public GuardProperty.GuardInt Arg4 { get; protected set; }
		public GuardProperty.GuardInt Arg5 { get; protected set; }
		public GuardProperty.GuardInt Arg6 { get; protected set; }

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict) {
		}

		/// <summary>
		/// Parses one row; required keys come first in the order they are read, so the first
		/// missing one stops the parse.
		/// </summary>
		[Preserve]
		public override void Init(IDictionary dict) {
			// ID goes through GuardUint.Parse and then its uint conversion; a missing or null
			// value fails at ToString.
			ID = (uint)GuardProperty.GuardUint.Parse(dict["ID"].ToString());
			// Type has no Contains or null check, so a row without it throws instead of
			// defaulting; Side, Place, the flags and Num below behave the same. Enum casts accept
			// any int.
			Type = (Model.Battle.Skill.SkillTargetType)(int.Parse(dict["Type"].ToString()));
			// Select is the only enum with a fallback: an absent key or a null value gives 0.
			Select = (Model.Battle.Skill.SkillTargetSelectType)(dict.Contains("Select") ? dict["Select"] != null ? int.Parse(dict["Select"].ToString()) : 0 : 0);
			Side = (Model.Battle.Skill.SkillTargetSideType)(int.Parse(dict["Side"].ToString()));
			Place = (Model.Battle.Skill.SkillTargetPlaceType)(int.Parse(dict["Place"].ToString()));
			// ToDict writes the flags as bool, whose ToString gives "True" or "False", so that
			// text is what GuardBool.Parse receives on a round trip.
			IsUnit = GuardProperty.GuardBool.Parse(dict["IsUnit"].ToString());
			IsTerrain = GuardProperty.GuardBool.Parse(dict["IsTerrain"].ToString());
			IsCell = GuardProperty.GuardBool.Parse(dict["IsCell"].ToString());
			IsPlayer = GuardProperty.GuardBool.Parse(dict["IsPlayer"].ToString());
			Num = (Model.Battle.Skill.SkillTargetNumType)(int.Parse(dict["Num"].ToString()));
			// Condition uses as string, so a value that is not a string arrives at
			// GuardString.Parse as null.
			Condition = dict.Contains("Condition") ? (dict["Condition"] != null ? GuardProperty.GuardString.Parse(dict["Condition"] as string) : new GuardProperty.GuardString()) : new GuardProperty.GuardString();
			Arg1 = dict.Contains("Arg1") ? (dict["Arg1"] != null ? GuardProperty.GuardInt.Parse(dict["Arg1"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			Arg2 = dict.Contains("Arg2") ? (dict["Arg2"] != null ? GuardProperty.GuardInt.Parse(dict["Arg2"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			Arg3 = dict.Contains("Arg3") ? (dict["Arg3"] != null ? GuardProperty.GuardInt.Parse(dict["Arg3"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			Arg4 = dict.Contains("Arg4") ? (dict["Arg4"] != null ? GuardProperty.GuardInt.Parse(dict["Arg4"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			Arg5 = dict.Contains("Arg5") ? (dict["Arg5"] != null ? GuardProperty.GuardInt.Parse(dict["Arg5"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			Arg6 = dict.Contains("Arg6") ? (dict["Arg6"] != null ? GuardProperty.GuardInt.Parse(dict["Arg6"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
		}

		/// <summary>
		/// Writes all seventeen keys Init reads, with Select included even when it defaulted to 0.
		/// The boxed int, long and bool values are never null, so Clone's round trip never reaches
		/// a missing required key.
		/// </summary>
		[Preserve]
		public override IDictionary ToDict() {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["Type"] = (int)Type;
			dict["Select"] = (int)Select;
			dict["Side"] = (int)Side;
			dict["Place"] = (int)Place;
			dict["IsUnit"] = (bool)IsUnit;
			dict["IsTerrain"] = (bool)IsTerrain;
			dict["IsCell"] = (bool)IsCell;
			dict["IsPlayer"] = (bool)IsPlayer;
			dict["Num"] = (int)Num;
			dict["Condition"] = (string)Condition;
			dict["Arg1"] = (long)Arg1;
			dict["Arg2"] = (long)Arg2;
			dict["Arg3"] = (long)Arg3;
			dict["Arg4"] = (long)Arg4;
			dict["Arg5"] = (long)Arg5;
			dict["Arg6"] = (long)Arg6;
			return dict;
		}

		/// <summary>
		/// Copies through ToDict and the dictionary constructor, so a new field needs both a write
		/// in ToDict and a read in Init to survive cloning.
		/// </summary>
		[Preserve]
		public override DaoEntry Clone() {
			return new SkillTargetMasterEntry(ToDict());
		}
	}
}

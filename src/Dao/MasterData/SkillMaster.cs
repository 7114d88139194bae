/*
 * Maps rows of skill master data between loosely typed dictionaries and typed SkillMasterEntry
 * objects. SkillMaster is the collection; it is built from a list or a dictionary by its base
 * class and clones itself by rebuilding from its own ToDict output. Each entry holds a timing and
 * a condition with their argument strings, one aura animation ID, and three skill slots with
 * identical layout. Init parses every field from the text form of the dictionary values, and
 * ToDict writes the fields back under the same keys, which Clone depends on for its round trip.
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
	/// Collection of SkillMasterEntry rows; both constructors hand their input unchanged to
	/// MasterDaoBase.
	/// </summary>
	public class SkillMaster : MasterDaoBase<SkillMasterEntry>
	{
		public SkillMaster(IList list) : base(list) {
		}

		public SkillMaster(IDictionary dict) : base(dict) {
		}

		/// <summary>
		/// Copies the whole table by serializing it with ToDict and constructing a new SkillMaster
		/// from that dictionary, so the copy goes through the same dictionary constructor as a
		/// load. Preserve keeps Unity's code stripping from removing the method.
		/// </summary>
		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw() { return new SkillMaster(ToDict()); }
	}

	/// <summary>
	/// One skill row: a shared header of timing, condition and aura animation, then slots 1 to 3,
	/// each with the same twelve fields in the same order.
	/// </summary>
	public class SkillMasterEntry : DaoEntry, ISchemaConvertible
	{
		/// <summary>
		/// Gives every GuardString and GuardInt property a fresh instance, so an entry made without
		/// data has no null Guard properties; enum and uint properties keep their zero defaults.
		/// </summary>
		public SkillMasterEntry()
		{
			TimingArgs = new GuardProperty.GuardString();
			ConditionArgs = new GuardProperty.GuardString();
			SkillArg1A = new GuardProperty.GuardInt();
			SkillArg1B = new GuardProperty.GuardInt();
			SkillArg1C = new GuardProperty.GuardInt();
			SkillArg1D = new GuardProperty.GuardInt();
			SkillArg1E = new GuardProperty.GuardInt();
			SkillArg1F = new GuardProperty.GuardInt();
			SkillArg2A = new GuardProperty.GuardInt();
			SkillArg2B = new GuardProperty.GuardInt();
			SkillArg2C = new GuardProperty.GuardInt();
			SkillArg2D = new GuardProperty.GuardInt();
			SkillArg2E = new GuardProperty.GuardInt();
			SkillArg2F = new GuardProperty.GuardInt();
			SkillArg3A = new GuardProperty.GuardInt();
			SkillArg3B = new GuardProperty.GuardInt();
			SkillArg3C = new GuardProperty.GuardInt();
			SkillArg3D = new GuardProperty.GuardInt();
			SkillArg3E = new GuardProperty.GuardInt();
			SkillArg3F = new GuardProperty.GuardInt();
		}

		/// <summary>
		/// Passes the dictionary to the DaoEntry base constructor; within this class properties are
		/// filled only by Init. Clone uses this constructor to rebuild an entry from ToDict output.
		/// </summary>
		public SkillMasterEntry(IDictionary dict) : base(dict) {
		}

		public Model.Battle.Skill.TimingType TimingType { get; protected set; }
		public GuardProperty.GuardString TimingArgs { get; protected set; }
		public Model.Battle.Skill.ConditionType ConditionType { get; protected set; }
		public GuardProperty.GuardString ConditionArgs { get; protected set; }
		public uint AuraAnimationID { get; protected set; }
		/// <summary>
		/// Slot 1 starts here: skill type, three animation IDs, arguments A to F, target type and
		/// continuous type. Slots 2 and 3 below repeat this layout with their own number.
		/// </summary>
		public Model.Battle.Skill.SkillType SkillType1 { get; protected set; }
		public uint SkillType1AnimationID { get; protected set; }
		public uint SkillType1StatusAnimationID { get; protected set; }
		public uint SkillType1PreActivatePassiveAbilityAnimationID { get; protected set; }
		public GuardProperty.GuardInt SkillArg1A { get; protected set; }
		public GuardProperty.GuardInt SkillArg1B { get; protected set; }
		public GuardProperty.GuardInt SkillArg1C { get; protected set; }
		public GuardProperty.GuardInt SkillArg1D { get; protected set; }
		public GuardProperty.GuardInt SkillArg1E { get; protected set; }
		public GuardProperty.GuardInt SkillArg1F { get; protected set; }
		public Model.Battle.Skill.SkillTargetType TargetType1 { get; protected set; }
		/// <summary>
		/// Parsed with byte.Parse in Init and written as a byte by ToDict, so only values 0 to 255
		/// load.
		/// </summary>
		public Model.Battle.Skill.ContinuousType ContinuousType1 { get; protected set; }
		public Model.Battle.Skill.SkillType SkillType2 { get; protected set; }
		public uint SkillType2AnimationID { get; protected set; }
		public uint SkillType2StatusAnimationID { get; protected set; }
		public uint SkillType2PreActivatePassiveAbilityAnimationID { get; protected set; }
		public GuardProperty.GuardInt SkillArg2A { get; protected set; }
		public GuardProperty.GuardInt SkillArg2B { get; protected set; }
		public GuardProperty.GuardInt SkillArg2C { get; protected set; }
		public GuardProperty.GuardInt SkillArg2D { get; protected set; }
		public GuardProperty.GuardInt SkillArg2E { get; protected set; }
		public GuardProperty.GuardInt SkillArg2F { get; protected set; }
		public Model.Battle.Skill.SkillTargetType TargetType2 { get; protected set; }
		public Model.Battle.Skill.ContinuousType ContinuousType2 { get; protected set; }
		public Model.Battle.Skill.SkillType SkillType3 { get; protected set; }
		public uint SkillType3AnimationID { get; protected set; }
		public uint SkillType3StatusAnimationID { get; protected set; }
		public uint SkillType3PreActivatePassiveAbilityAnimationID { get; protected set; }
		public GuardProperty.GuardInt SkillArg3A { get; protected set; }
		public GuardProperty.GuardInt SkillArg3B { get; protected set; }
		public GuardProperty.GuardInt SkillArg3C { get; protected set; }
		public GuardProperty.GuardInt SkillArg3D { get; protected set; }
		public GuardProperty.GuardInt SkillArg3E { get; protected set; }
		public GuardProperty.GuardInt SkillArg3F { get; protected set; }
		public Model.Battle.Skill.SkillTargetType TargetType3 { get; protected set; }
		public Model.Battle.Skill.ContinuousType ContinuousType3 { get; protected set; }

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict) {
		}

		/// <summary>
		/// Parses one row. Keys are matched by exact name and numeric values are read from their
		/// ToString text, so a source can give a number either as a boxed number or as a numeric
		/// string.
		/// </summary>
		[Preserve]
		public override void Init(IDictionary dict) {
			// ID has no fallback: a missing key or null value fails at ToString, and text that
			// uint.Parse rejects, such as "abc", "-1" or anything above 4294967295, throws and
			// aborts the whole row.
			ID = uint.Parse(dict["ID"].ToString());
			// Every field after ID follows one pattern: an absent key or a null value gives 0 or a
			// new Guard instance, and otherwise the value's text is parsed. The enum cast does not
			// check the number, so an unknown TimingType such as 99 is stored as is, while
			// non-numeric text still throws FormatException.
			TimingType = (Model.Battle.Skill.TimingType)(dict.Contains("TimingType") ? dict["TimingType"] != null ? int.Parse(dict["TimingType"].ToString()) : 0 : 0);
			// The value is taken with as string, so a value that is not a string, for example a
			// boxed number, reaches GuardString.Parse as null instead of as its text.
			TimingArgs = dict.Contains("TimingArgs") ? (dict["TimingArgs"] != null ? GuardProperty.GuardString.Parse(dict["TimingArgs"] as string) : new GuardProperty.GuardString()) : new GuardProperty.GuardString();
			ConditionType = (Model.Battle.Skill.ConditionType)(dict.Contains("ConditionType") ? dict["ConditionType"] != null ? int.Parse(dict["ConditionType"].ToString()) : 0 : 0);
			ConditionArgs = dict.Contains("ConditionArgs") ? (dict["ConditionArgs"] != null ? GuardProperty.GuardString.Parse(dict["ConditionArgs"] as string) : new GuardProperty.GuardString()) : new GuardProperty.GuardString();
			// uint fields accept 0 to 4294967295; a negative value such as -1 throws
			// OverflowException instead of wrapping around.
			AuraAnimationID = (uint)(dict.Contains("AuraAnimationID") ? dict["AuraAnimationID"] != null ? (uint.Parse(dict["AuraAnimationID"].ToString())) : 0 : 0);
			SkillType1 = (Model.Battle.Skill.SkillType)(dict.Contains("SkillType1") ? dict["SkillType1"] != null ? int.Parse(dict["SkillType1"].ToString()) : 0 : 0);
			SkillType1AnimationID = (uint)(dict.Contains("SkillType1AnimationID") ? dict["SkillType1AnimationID"] != null ? (uint.Parse(dict["SkillType1AnimationID"].ToString())) : 0 : 0);
			SkillType1StatusAnimationID = (uint)(dict.Contains("SkillType1StatusAnimationID") ? dict["SkillType1StatusAnimationID"] != null ? (uint.Parse(dict["SkillType1StatusAnimationID"].ToString())) : 0 : 0);
			SkillType1PreActivatePassiveAbilityAnimationID = (uint)(dict.Contains("SkillType1PreActivatePassiveAbilityAnimationID") ? dict["SkillType1PreActivatePassiveAbilityAnimationID"] != null ? (uint.Parse(dict["SkillType1PreActivatePassiveAbilityAnimationID"].ToString())) : 0 : 0);
			// Arguments are turned into text first, so a boxed long written by ToDict, for example
			// 25L, becomes "25" before GuardInt.Parse reads it.
			SkillArg1A = dict.Contains("SkillArg1A") ? (dict["SkillArg1A"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg1A"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg1B = dict.Contains("SkillArg1B") ? (dict["SkillArg1B"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg1B"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg1C = dict.Contains("SkillArg1C") ? (dict["SkillArg1C"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg1C"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg1D = dict.Contains("SkillArg1D") ? (dict["SkillArg1D"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg1D"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg1E = dict.Contains("SkillArg1E") ? (dict["SkillArg1E"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg1E"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg1F = dict.Contains("SkillArg1F") ? (dict["SkillArg1F"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg1F"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			TargetType1 = (Model.Battle.Skill.SkillTargetType)(dict.Contains("TargetType1") ? dict["TargetType1"] != null ? int.Parse(dict["TargetType1"].ToString()) : 0 : 0);
			// byte.Parse limits ContinuousType to 0 to 255, so "300" throws OverflowException. The
			// null and missing branches use (byte)0 so that every branch of the conditional has
			// type byte.
			ContinuousType1 = (Model.Battle.Skill.ContinuousType)(dict.Contains("ContinuousType1") ? dict["ContinuousType1"] != null ? byte.Parse(dict["ContinuousType1"].ToString()) : (byte)0 : (byte)0);
			// Slot 2 repeats slot 1's parsing and defaults with its own keys; slot 3 below does
			// the same.
			SkillType2 = (Model.Battle.Skill.SkillType)(dict.Contains("SkillType2") ? dict["SkillType2"] != null ? int.Parse(dict["SkillType2"].ToString()) : 0 : 0);
			SkillType2AnimationID = (uint)(dict.Contains("SkillType2AnimationID") ? dict["SkillType2AnimationID"] != null ? (uint.Parse(dict["SkillType2AnimationID"].ToString())) : 0 : 0);
			SkillType2StatusAnimationID = (uint)(dict.Contains("SkillType2StatusAnimationID") ? dict["SkillType2StatusAnimationID"] != null ? (uint.Parse(dict["SkillType2StatusAnimationID"].ToString())) : 0 : 0);
			SkillType2PreActivatePassiveAbilityAnimationID = (uint)(dict.Contains("SkillType2PreActivatePassiveAbilityAnimationID") ? dict["SkillType2PreActivatePassiveAbilityAnimationID"] != null ? (uint.Parse(dict["SkillType2PreActivatePassiveAbilityAnimationID"].ToString())) : 0 : 0);
			SkillArg2A = dict.Contains("SkillArg2A") ? (dict["SkillArg2A"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg2A"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg2B = dict.Contains("SkillArg2B") ? (dict["SkillArg2B"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg2B"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg2C = dict.Contains("SkillArg2C") ? (dict["SkillArg2C"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg2C"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg2D = dict.Contains("SkillArg2D") ? (dict["SkillArg2D"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg2D"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg2E = dict.Contains("SkillArg2E") ? (dict["SkillArg2E"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg2E"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg2F = dict.Contains("SkillArg2F") ? (dict["SkillArg2F"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg2F"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			TargetType2 = (Model.Battle.Skill.SkillTargetType)(dict.Contains("TargetType2") ? dict["TargetType2"] != null ? int.Parse(dict["TargetType2"].ToString()) : 0 : 0);
			ContinuousType2 = (Model.Battle.Skill.ContinuousType)(dict.Contains("ContinuousType2") ? dict["ContinuousType2"] != null ? byte.Parse(dict["ContinuousType2"].ToString()) : (byte)0 : (byte)0);
			// Last slot; its ContinuousType3 is the final key Init reads, and ToDict ends on the
			// same key.
			SkillType3 = (Model.Battle.Skill.SkillType)(dict.Contains("SkillType3") ? dict["SkillType3"] != null ? int.Parse(dict["SkillType3"].ToString()) : 0 : 0);
			SkillType3AnimationID = (uint)(dict.Contains("SkillType3AnimationID") ? dict["SkillType3AnimationID"] != null ? (uint.Parse(dict["SkillType3AnimationID"].ToString())) : 0 : 0);
			SkillType3StatusAnimationID = (uint)(dict.Contains("SkillType3StatusAnimationID") ? dict["SkillType3StatusAnimationID"] != null ? (uint.Parse(dict["SkillType3StatusAnimationID"].ToString())) : 0 : 0);
			SkillType3PreActivatePassiveAbilityAnimationID = (uint)(dict.Contains("SkillType3PreActivatePassiveAbilityAnimationID") ? dict["SkillType3PreActivatePassiveAbilityAnimationID"] != null ? (uint.Parse(dict["SkillType3PreActivatePassiveAbilityAnimationID"].ToString())) : 0 : 0);
			SkillArg3A = dict.Contains("SkillArg3A") ? (dict["SkillArg3A"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg3A"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg3B = dict.Contains("SkillArg3B") ? (dict["SkillArg3B"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg3B"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg3C = dict.Contains("SkillArg3C") ? (dict["SkillArg3C"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg3C"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg3D = dict.Contains("SkillArg3D") ? (dict["SkillArg3D"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg3D"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg3E = dict.Contains("SkillArg3E") ? (dict["SkillArg3E"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg3E"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			SkillArg3F = dict.Contains("SkillArg3F") ? (dict["SkillArg3F"] != null ? GuardProperty.GuardInt.Parse(dict["SkillArg3F"].ToString()) : new GuardProperty.GuardInt()) : new GuardProperty.GuardInt();
			TargetType3 = (Model.Battle.Skill.SkillTargetType)(dict.Contains("TargetType3") ? dict["TargetType3"] != null ? int.Parse(dict["TargetType3"].ToString()) : 0 : 0);
			ContinuousType3 = (Model.Battle.Skill.ContinuousType)(dict.Contains("ContinuousType3") ? dict["ContinuousType3"] != null ? byte.Parse(dict["ContinuousType3"].ToString()) : (byte)0 : (byte)0);
		}

		/// <summary>
		/// Writes every property under the key Init reads, including properties Init left at their
		/// defaults, so a dictionary built here has every key Init looks for. Numbers are widened
		/// to long, enums become int, ContinuousType becomes byte, and the Guard values are read
		/// out through their explicit conversions.
		/// </summary>
		[Preserve]
		public override IDictionary ToDict() {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			// ID and the uint fields are stored as long, which can hold any uint value; Init reads
			// them back through ToString and uint.Parse, for example 4000000000L becomes
			// "4000000000" and parses back unchanged.
			dict["ID"] = (long)ID;
			dict["TimingType"] = (int)TimingType;
			dict["TimingArgs"] = (string)TimingArgs;
			dict["ConditionType"] = (int)ConditionType;
			dict["ConditionArgs"] = (string)ConditionArgs;
			dict["AuraAnimationID"] = (long)AuraAnimationID;
			dict["SkillType1"] = (int)SkillType1;
			dict["SkillType1AnimationID"] = (long)SkillType1AnimationID;
			dict["SkillType1StatusAnimationID"] = (long)SkillType1StatusAnimationID;
			dict["SkillType1PreActivatePassiveAbilityAnimationID"] = (long)SkillType1PreActivatePassiveAbilityAnimationID;
			dict["SkillArg1A"] = (long)SkillArg1A;
			dict["SkillArg1B"] = (long)SkillArg1B;
			dict["SkillArg1C"] = (long)SkillArg1C;
			dict["SkillArg1D"] = (long)SkillArg1D;
			dict["SkillArg1E"] = (long)SkillArg1E;
			dict["SkillArg1F"] = (long)SkillArg1F;
			dict["TargetType1"] = (int)TargetType1;
			// Written as byte to match the byte.Parse that reads this key in Init.
			dict["ContinuousType1"] = (byte)ContinuousType1;
			dict["SkillType2"] = (int)SkillType2;
			dict["SkillType2AnimationID"] = (long)SkillType2AnimationID;
			dict["SkillType2StatusAnimationID"] = (long)SkillType2StatusAnimationID;
			dict["SkillType2PreActivatePassiveAbilityAnimationID"] = (long)SkillType2PreActivatePassiveAbilityAnimationID;
			dict["SkillArg2A"] = (long)SkillArg2A;
			dict["SkillArg2B"] = (long)SkillArg2B;
			dict["SkillArg2C"] = (long)SkillArg2C;
			dict["SkillArg2D"] = (long)SkillArg2D;
			dict["SkillArg2E"] = (long)SkillArg2E;
			dict["SkillArg2F"] = (long)SkillArg2F;
			dict["TargetType2"] = (int)TargetType2;
			dict["ContinuousType2"] = (byte)ContinuousType2;
			dict["SkillType3"] = (int)SkillType3;
			dict["SkillType3AnimationID"] = (long)SkillType3AnimationID;
			dict["SkillType3StatusAnimationID"] = (long)SkillType3StatusAnimationID;
			dict["SkillType3PreActivatePassiveAbilityAnimationID"] = (long)SkillType3PreActivatePassiveAbilityAnimationID;
			dict["SkillArg3A"] = (long)SkillArg3A;
			dict["SkillArg3B"] = (long)SkillArg3B;
			dict["SkillArg3C"] = (long)SkillArg3C;
			dict["SkillArg3D"] = (long)SkillArg3D;
			dict["SkillArg3E"] = (long)SkillArg3E;
			dict["SkillArg3F"] = (long)SkillArg3F;
			dict["TargetType3"] = (int)TargetType3;
			dict["ContinuousType3"] = (byte)ContinuousType3;
			return dict;
		}

		/// <summary>
		/// Copies the entry by serializing it and constructing a new one from the result, so a
		/// property that ToDict does not write or Init does not read is lost in the copy.
		/// </summary>
		[Preserve]
		public override DaoEntry Clone() {
			return new SkillMasterEntry(ToDict());
		}
	}
}

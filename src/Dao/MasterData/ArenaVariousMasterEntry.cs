/*
 * Holds one row made of an ArenaVariousType and five optional string values. Init reads a
 * dictionary into the properties, and ToDict writes the same keys back into a new dictionary.
 * Clone copies an entry by passing that output to the constructor that forwards a dictionary to
 * the base class. SchemaConvertion does nothing, so every row reaches Init unchanged.
 */
using System.Collections.Generic;
using Mana.Model;
using TeldaRel.Transaction;
using Mana.Model.Arena;
using TeldaRel;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaVariousのエントリーレコードを格納するクラス。
	/// </summary>
	public class ArenaVariousMasterEntry : DaoEntry, ISchemaConvertible
	{
		/// <summary>
		/// Gives the five string guards default objects so they are never null before Init; Type
		/// already starts as enum value 0.
		/// </summary>
		public ArenaVariousMasterEntry()
		{
			Value1 = new GuardProperty.GuardString();
			Value2 = new GuardProperty.GuardString();
			Value3 = new GuardProperty.GuardString();
			Value4 = new GuardProperty.GuardString();
			Value5 = new GuardProperty.GuardString();
		}

		public ArenaVariousMasterEntry(System.Collections.IDictionary dict):
		base(dict)
		{

		}

		#region Properties

		/// <summary>
		/// タイプ
		/// </summary>
		public Mana.Model.Arena.ArenaVariousType Type { get;protected set; }

		/// <summary>
		/// 値1
		/// </summary>
		public GuardProperty.GuardString Value1 { get;protected set; }

		/// <summary>
		/// 値2
		/// </summary>
		public GuardProperty.GuardString Value2 { get;protected set; }

		/// <summary>
		/// 値3
		/// </summary>
		public GuardProperty.GuardString Value3 { get;protected set; }

		/// <summary>
		/// 値4
		/// </summary>
		public GuardProperty.GuardString Value4 { get;protected set; }

		/// <summary>
		/// 値5
		/// </summary>
		public GuardProperty.GuardString Value5 { get;protected set; }

		#endregion

		#region Serialization

		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{


		}

		[Preserve]
		public override void Init(System.Collections.IDictionary dict)
		{
			this.ID = uint.Parse(dict["ID"].ToString());
			// Type is required and has no fallback: a null value throws on ToString, and otherwise
			// the text is parsed as int and cast to ArenaVariousType.
			Type = (Mana.Model.Arena.ArenaVariousType)(int.Parse(dict["Type"].ToString()));
			// A missing key or a null value gives a default guard. A present value that is not a
			// string becomes null through "as string" before reaching GuardString.Parse, so a
			// number 3 stored under Value1 is passed as null rather than as "3".
			Value1 = dict.Contains("Value1") ? dict["Value1"] != null ? GuardProperty.GuardString.Parse(dict["Value1"] as string) : new GuardProperty.GuardString() : new GuardProperty.GuardString();
			Value2 = dict.Contains("Value2") ? dict["Value2"] != null ? GuardProperty.GuardString.Parse(dict["Value2"] as string) : new GuardProperty.GuardString() : new GuardProperty.GuardString();
			Value3 = dict.Contains("Value3") ? dict["Value3"] != null ? GuardProperty.GuardString.Parse(dict["Value3"] as string) : new GuardProperty.GuardString() : new GuardProperty.GuardString();
			Value4 = dict.Contains("Value4") ? dict["Value4"] != null ? GuardProperty.GuardString.Parse(dict["Value4"] as string) : new GuardProperty.GuardString() : new GuardProperty.GuardString();
			Value5 = dict.Contains("Value5") ? dict["Value5"] != null ? GuardProperty.GuardString.Parse(dict["Value5"] as string) : new GuardProperty.GuardString() : new GuardProperty.GuardString();
		}

		[Preserve]
		public override System.Collections.IDictionary ToDict()
		{
			var dict = new Dictionary<string, object>();
			dict["ID"] = (long)this.ID;
			dict["Type"] = (int)Type;
			// Values are written through GuardString's conversion to string, so Init reads them
			// back along its "as string" path without loss.
			dict["Value1"] = (string)Value1;
			dict["Value2"] = (string)Value2;
			dict["Value3"] = (string)Value3;
			dict["Value4"] = (string)Value4;
			dict["Value5"] = (string)Value5;
			return dict;
		}

		[Preserve]
		public override DaoEntry Clone()
		{
			// Builds the copy from a freshly made dictionary instead of sharing this entry's guard
			// objects.
			return new ArenaVariousMasterEntry(ToDict());
		}

		#endregion
	}
}

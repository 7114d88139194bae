#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaPickCardRarityWeightのエントリーレコードを格納するクラス。
	/// </summary>
	public class ArenaPickCardRarityWeightMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public ArenaPickCardRarityWeightMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.
			PickCount = new GuardProperty.GuardInt();
			Rarity1 = new GuardProperty.GuardUint();
			Rarity2 = new GuardProperty.GuardUint();
			Rarity3 = new GuardProperty.GuardUint();
			Rarity4 = new GuardProperty.GuardUint();
			Rarity5 = new GuardProperty.GuardUint();
		}

		public ArenaPickCardRarityWeightMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public GuardProperty.GuardInt PickCount { get; protected set; }

		public GuardProperty.GuardUint Rarity1 { get; protected set; }

		public GuardProperty.GuardUint Rarity2 { get; protected set; }

		public GuardProperty.GuardUint Rarity3 { get; protected set; }

		public GuardProperty.GuardUint Rarity4 { get; protected set; }

		public GuardProperty.GuardUint Rarity5 { get; protected set; }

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
			PickCount = dict.Contains("PickCount") && dict["PickCount"] != null ? GuardProperty.GuardInt.Parse(dict["PickCount"].ToString()) : new GuardProperty.GuardInt();
			Rarity1 = dict.Contains("Rarity1") && dict["Rarity1"] != null ? GuardProperty.GuardUint.Parse(dict["Rarity1"].ToString()) : new GuardProperty.GuardUint();
			Rarity2 = dict.Contains("Rarity2") && dict["Rarity2"] != null ? GuardProperty.GuardUint.Parse(dict["Rarity2"].ToString()) : new GuardProperty.GuardUint();
			Rarity3 = dict.Contains("Rarity3") && dict["Rarity3"] != null ? GuardProperty.GuardUint.Parse(dict["Rarity3"].ToString()) : new GuardProperty.GuardUint();
			Rarity4 = dict.Contains("Rarity4") && dict["Rarity4"] != null ? GuardProperty.GuardUint.Parse(dict["Rarity4"].ToString()) : new GuardProperty.GuardUint();
			Rarity5 = dict.Contains("Rarity5") && dict["Rarity5"] != null ? GuardProperty.GuardUint.Parse(dict["Rarity5"].ToString()) : new GuardProperty.GuardUint();
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["PickCount"] = (long)(int)PickCount;
			dict["Rarity1"] = (long)(uint)Rarity1;
			dict["Rarity2"] = (long)(uint)Rarity2;
			dict["Rarity3"] = (long)(uint)Rarity3;
			dict["Rarity4"] = (long)(uint)Rarity4;
			dict["Rarity5"] = (long)(uint)Rarity5;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.ArenaPickCardRarityWeightMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

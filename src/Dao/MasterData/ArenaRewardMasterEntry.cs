/*
 * Holds one arena reward row: a win count, a weight, and six reward slots, each made of a reward
 * type, a reward id and a reward count. Init fills the properties from a loosely typed dictionary.
 * ToDict writes them into a new dictionary under the same keys, with guarded numbers widened to
 * long and enum values stored as int. Clone ties the two together by passing ToDict's output to
 * the constructor that forwards a dictionary to the base class. SchemaConvertion has an empty
 * body, so it transforms no row for any schema version.
 */
using System.Collections.Generic;
using Mana.Model;
using Mana.Model.Arena;
using Mana.Model.Card;
using Mana.Model.Reward;
using UnityEngine.Scripting;
using TeldaRel;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaRewardのエントリーレコードを格納するクラス。
	/// </summary>
	public class ArenaRewardMasterEntry : DaoEntry, ISchemaConvertible
	{
		/// <summary>
		/// Gives every guarded property its own default object so none is null before Init runs;
		/// the six RewardType enums need no setup because they already start at 0.
		/// </summary>
		public ArenaRewardMasterEntry()
		{
			WinCount = new GuardProperty.GuardInt();
			Weight = new GuardProperty.GuardUint();
			RewardId1 = new GuardProperty.GuardUint();
			RewardNum1 = new GuardProperty.GuardInt();
			RewardId2 = new GuardProperty.GuardUint();
			RewardNum2 = new GuardProperty.GuardInt();
			RewardId3 = new GuardProperty.GuardUint();
			RewardNum3 = new GuardProperty.GuardInt();
			RewardId4 = new GuardProperty.GuardUint();
			RewardNum4 = new GuardProperty.GuardInt();
			RewardId5 = new GuardProperty.GuardUint();
			RewardNum5 = new GuardProperty.GuardInt();
			RewardId6 = new GuardProperty.GuardUint();
			RewardNum6 = new GuardProperty.GuardInt();
		}

		/// <summary>
		/// Forwards the dictionary to the base class and sets no property in this class; Clone
		/// builds its copy through this constructor.
		/// </summary>
		public ArenaRewardMasterEntry(System.Collections.IDictionary dict):
		base(dict)
		{

		}

		#region Properties

		/// <summary>
		/// 勝利数
		/// </summary>
		public GuardProperty.GuardInt WinCount { get;protected set; }

		/// <summary>
		/// 重み
		/// </summary>
		public GuardProperty.GuardUint Weight { get;protected set; }

		/// <summary>
		/// 報酬タイプ1
		/// </summary>
		public Mana.Model.Reward.RewardType RewardType1 { get;protected set; }

		/// <summary>
		/// 報酬ID1
		/// </summary>
		public GuardProperty.GuardUint RewardId1 { get;protected set; }

		/// <summary>
		/// 報酬数1
		/// </summary>
		public GuardProperty.GuardInt RewardNum1 { get;protected set; }

		/// <summary>
		/// 報酬タイプ2
		/// </summary>
		public Mana.Model.Reward.RewardType RewardType2 { get;protected set; }

		/// <summary>
		/// 報酬ID2
		/// </summary>
		public GuardProperty.GuardUint RewardId2 { get;protected set; }

		/// <summary>
		/// 報酬数2
		/// </summary>
		public GuardProperty.GuardInt RewardNum2 { get;protected set; }

		/// <summary>
		/// 報酬タイプ3
		/// </summary>
		public Mana.Model.Reward.RewardType RewardType3 { get;protected set; }

		/// <summary>
		/// 報酬ID3
		/// </summary>
		public GuardProperty.GuardUint RewardId3 { get;protected set; }

		/// <summary>
		/// 報酬数3
		/// </summary>
		public GuardProperty.GuardInt RewardNum3 { get;protected set; }

		/// <summary>
		/// 報酬タイプ4
		/// </summary>
		public Mana.Model.Reward.RewardType RewardType4 { get;protected set; }

		/// <summary>
		/// 報酬ID4
		/// </summary>
		public GuardProperty.GuardUint RewardId4 { get;protected set; }

		/// <summary>
		/// 報酬数4
		/// </summary>
		public GuardProperty.GuardInt RewardNum4 { get;protected set; }

		/// <summary>
		/// 報酬タイプ5
		/// </summary>
		public Mana.Model.Reward.RewardType RewardType5 { get;protected set; }

		/// <summary>
		/// 報酬ID5
		/// </summary>
		public GuardProperty.GuardUint RewardId5 { get;protected set; }

		/// <summary>
		/// 報酬数5
		/// </summary>
		public GuardProperty.GuardInt RewardNum5 { get;protected set; }

		/// <summary>
		/// 報酬タイプ6
		/// </summary>
		public Mana.Model.Reward.RewardType RewardType6 { get;protected set; }

		/// <summary>
		/// 報酬ID6
		/// </summary>
		public GuardProperty.GuardUint RewardId6 { get;protected set; }

		/// <summary>
		/// 報酬数6
		/// </summary>
		public GuardProperty.GuardInt RewardNum6 { get;protected set; }

		#endregion

		#region Serialization

		/// <summary>
		/// Takes a schema version and a row dictionary but changes neither, so a row of any version
		/// reaches Init exactly as it arrived.
		/// </summary>
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{


		}

		[Preserve]
		public override void Init(System.Collections.IDictionary dict)
		{
			// ID, WinCount and Weight are required: each is read without a Contains check and has
			// ToString called on it, so a null value throws, and text that is not a number fails
			// to parse.
			this.ID = uint.Parse(dict["ID"].ToString());
			WinCount = GuardProperty.GuardInt.Parse(dict["WinCount"].ToString());
			Weight = GuardProperty.GuardUint.Parse(dict["Weight"].ToString());
			// Each reward type is optional: a missing key or a null value gives 0, and otherwise
			// the value's text is parsed as int and cast to RewardType. The cast accepts any int,
			// so a row without RewardType3 ends up with (RewardType)0, and a value of 7 gives
			// (RewardType)7.
			RewardType1 = (Mana.Model.Reward.RewardType)(dict.Contains("RewardType1") ? dict["RewardType1"] != null ? int.Parse(dict["RewardType1"].ToString()) : 0 : 0);
			// A missing or null id or count falls back to a new default guard object, the same
			// kind the parameterless constructor creates. A row with only slot 1 filled therefore
			// still has non-null RewardId2 through RewardId6.
			RewardId1 = dict.Contains("RewardId1") ? dict["RewardId1"] != null ? GuardProperty.GuardUint.Parse(dict["RewardId1"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
			RewardNum1 = dict.Contains("RewardNum1") ? dict["RewardNum1"] != null ? GuardProperty.GuardInt.Parse(dict["RewardNum1"].ToString()) : new GuardProperty.GuardInt() : new GuardProperty.GuardInt();
			RewardType2 = (Mana.Model.Reward.RewardType)(dict.Contains("RewardType2") ? dict["RewardType2"] != null ? int.Parse(dict["RewardType2"].ToString()) : 0 : 0);
			RewardId2 = dict.Contains("RewardId2") ? dict["RewardId2"] != null ? GuardProperty.GuardUint.Parse(dict["RewardId2"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
			RewardNum2 = dict.Contains("RewardNum2") ? dict["RewardNum2"] != null ? GuardProperty.GuardInt.Parse(dict["RewardNum2"].ToString()) : new GuardProperty.GuardInt() : new GuardProperty.GuardInt();
			RewardType3 = (Mana.Model.Reward.RewardType)(dict.Contains("RewardType3") ? dict["RewardType3"] != null ? int.Parse(dict["RewardType3"].ToString()) : 0 : 0);
			RewardId3 = dict.Contains("RewardId3") ? dict["RewardId3"] != null ? GuardProperty.GuardUint.Parse(dict["RewardId3"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
			RewardNum3 = dict.Contains("RewardNum3") ? dict["RewardNum3"] != null ? GuardProperty.GuardInt.Parse(dict["RewardNum3"].ToString()) : new GuardProperty.GuardInt() : new GuardProperty.GuardInt();
			RewardType4 = (Mana.Model.Reward.RewardType)(dict.Contains("RewardType4") ? dict["RewardType4"] != null ? int.Parse(dict["RewardType4"].ToString()) : 0 : 0);
			RewardId4 = dict.Contains("RewardId4") ? dict["RewardId4"] != null ? GuardProperty.GuardUint.Parse(dict["RewardId4"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
			RewardNum4 = dict.Contains("RewardNum4") ? dict["RewardNum4"] != null ? GuardProperty.GuardInt.Parse(dict["RewardNum4"].ToString()) : new GuardProperty.GuardInt() : new GuardProperty.GuardInt();
			RewardType5 = (Mana.Model.Reward.RewardType)(dict.Contains("RewardType5") ? dict["RewardType5"] != null ? int.Parse(dict["RewardType5"].ToString()) : 0 : 0);
			RewardId5 = dict.Contains("RewardId5") ? dict["RewardId5"] != null ? GuardProperty.GuardUint.Parse(dict["RewardId5"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
			RewardNum5 = dict.Contains("RewardNum5") ? dict["RewardNum5"] != null ? GuardProperty.GuardInt.Parse(dict["RewardNum5"].ToString()) : new GuardProperty.GuardInt() : new GuardProperty.GuardInt();
			RewardType6 = (Mana.Model.Reward.RewardType)(dict.Contains("RewardType6") ? dict["RewardType6"] != null ? int.Parse(dict["RewardType6"].ToString()) : 0 : 0);
			RewardId6 = dict.Contains("RewardId6") ? dict["RewardId6"] != null ? GuardProperty.GuardUint.Parse(dict["RewardId6"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
			RewardNum6 = dict.Contains("RewardNum6") ? dict["RewardNum6"] != null ? GuardProperty.GuardInt.Parse(dict["RewardNum6"].ToString()) : new GuardProperty.GuardInt() : new GuardProperty.GuardInt();
		}

		[Preserve]
		public override System.Collections.IDictionary ToDict()
		{
			// Writes back every key that Init reads, including all six slots whether or not they
			// were present in the source row. Because Init parses each value from its ToString
			// text, the long and int values written here read back cleanly; for example, a long 25
			// becomes "25" and parses again.
			var dict = new Dictionary<string, object>();
			dict["ID"] = (long)this.ID;
			dict["WinCount"] = (long)WinCount;
			dict["Weight"] = (long)Weight;
			// Enum values are stored as int while guarded numbers go through their conversion to
			// long, so a uint id above int.MaxValue still fits in the dictionary value.
			dict["RewardType1"] = (int)RewardType1;
			dict["RewardId1"] = (long)RewardId1;
			dict["RewardNum1"] = (long)RewardNum1;
			dict["RewardType2"] = (int)RewardType2;
			dict["RewardId2"] = (long)RewardId2;
			dict["RewardNum2"] = (long)RewardNum2;
			dict["RewardType3"] = (int)RewardType3;
			dict["RewardId3"] = (long)RewardId3;
			dict["RewardNum3"] = (long)RewardNum3;
			dict["RewardType4"] = (int)RewardType4;
			dict["RewardId4"] = (long)RewardId4;
			dict["RewardNum4"] = (long)RewardNum4;
			dict["RewardType5"] = (int)RewardType5;
			dict["RewardId5"] = (long)RewardId5;
			dict["RewardNum5"] = (long)RewardNum5;
			dict["RewardType6"] = (int)RewardType6;
			dict["RewardId6"] = (long)RewardId6;
			dict["RewardNum6"] = (long)RewardNum6;
			return dict;
		}

		[Preserve]
		public override DaoEntry Clone()
		{
			// Copies the entry by round-tripping it through a new dictionary rather than handing
			// over this instance's property objects.
			return new ArenaRewardMasterEntry(ToDict());
		}

		#endregion
	}
}

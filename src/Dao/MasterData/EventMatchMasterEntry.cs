#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// EventMatchのエントリーレコードを格納するクラス。
	/// </summary>
	public class EventMatchMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public EventMatchMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

		}

		public EventMatchMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public uint BattleBGID { get; protected set; }

		public uint LandingBGID { get; protected set; }

		public bool EnabledBonusStar { get; protected set; }

		public bool DisableCPUMatch { get; protected set; }

		public Mana.Model.EventMatch.EventMatchType EventMatchType { get; protected set; }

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
			BattleBGID = dict.Contains("BattleBGID") && dict["BattleBGID"] != null ? uint.Parse(dict["BattleBGID"].ToString()) : 0u;
			LandingBGID = dict.Contains("LandingBGID") && dict["LandingBGID"] != null ? uint.Parse(dict["LandingBGID"].ToString()) : 0u;
			EnabledBonusStar = dict.Contains("EnabledBonusStar") && dict["EnabledBonusStar"] != null ? bool.Parse(dict["EnabledBonusStar"].ToString()) : false;
			DisableCPUMatch = dict.Contains("DisableCPUMatch") && dict["DisableCPUMatch"] != null ? bool.Parse(dict["DisableCPUMatch"].ToString()) : false;
			EventMatchType = (Mana.Model.EventMatch.EventMatchType)(dict.Contains("EventMatchType") && dict["EventMatchType"] != null ? int.Parse(dict["EventMatchType"].ToString()) : 0);
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["BattleBGID"] = (long)BattleBGID;
			dict["LandingBGID"] = (long)LandingBGID;
			dict["EnabledBonusStar"] = EnabledBonusStar;
			dict["DisableCPUMatch"] = DisableCPUMatch;
			dict["EventMatchType"] = (int)EventMatchType;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.EventMatchMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

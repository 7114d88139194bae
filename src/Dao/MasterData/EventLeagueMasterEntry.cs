#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// EventLeagueのエントリーレコードを格納するクラス。
	/// StartTime and EndTime are kept as the strings the table holds.
	/// </summary>
	public class EventLeagueMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public EventLeagueMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

			RequireRankIDs = new uint[0];
		}

		public EventLeagueMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public uint EventID { get; protected set; }

		public string UniqueKey { get; protected set; }

		public string StartTime { get; protected set; }

		public string EndTime { get; protected set; }

		public uint NewsId { get; protected set; }

		public uint[] RequireRankIDs { get; protected set; }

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
			EventID = dict.Contains("EventID") && dict["EventID"] != null ? uint.Parse(dict["EventID"].ToString()) : 0u;
			UniqueKey = dict.Contains("UniqueKey") && dict["UniqueKey"] != null ? dict["UniqueKey"].ToString() : null;
			StartTime = dict.Contains("StartTime") && dict["StartTime"] != null ? dict["StartTime"].ToString() : null;
			EndTime = dict.Contains("EndTime") && dict["EndTime"] != null ? dict["EndTime"].ToString() : null;
			NewsId = dict.Contains("NewsId") && dict["NewsId"] != null ? uint.Parse(dict["NewsId"].ToString()) : 0u;
			RequireRankIDs = dict.Contains("RequireRankIDs") && dict["RequireRankIDs"] != null ? ((System.Collections.IList)dict["RequireRankIDs"]).OfType<object>().Select((____) => ____ != null ? uint.Parse(____.ToString()) : 0u).ToArray() : null;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["EventID"] = (long)EventID;
			dict["UniqueKey"] = UniqueKey;
			dict["StartTime"] = StartTime;
			dict["EndTime"] = EndTime;
			dict["NewsId"] = (long)NewsId;
			dict["RequireRankIDs"] = RequireRankIDs != null ? RequireRankIDs.Select((____) => (long)____).ToArray() : null;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.EventLeagueMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

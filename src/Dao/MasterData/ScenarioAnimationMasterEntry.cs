#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ScenarioAnimationのエントリーレコードを格納するクラス。
	/// The event values are in ScenarioAnimationTextMaster.
	/// </summary>
	public class ScenarioAnimationMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public ScenarioAnimationMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

		}

		public ScenarioAnimationMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public uint AnimationId { get; protected set; }

		public uint GroupId { get; protected set; }

		public int StartFrameNum { get; protected set; }

		public Mana.Model.Scenario.ScenarioEventType EventType { get; protected set; }

		public string PrefabName { get; protected set; }

		public string AnimationName { get; protected set; }

		public Mana.Model.Scenario.ScenarioCommandType CommandType { get; protected set; }

		public string VoiceFile { get; protected set; }

		public string SoundFile { get; protected set; }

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
			AnimationId = dict.Contains("AnimationId") && dict["AnimationId"] != null ? uint.Parse(dict["AnimationId"].ToString()) : 0u;
			GroupId = dict.Contains("GroupId") && dict["GroupId"] != null ? uint.Parse(dict["GroupId"].ToString()) : 0u;
			StartFrameNum = dict.Contains("StartFrameNum") && dict["StartFrameNum"] != null ? int.Parse(dict["StartFrameNum"].ToString()) : 0;
			EventType = (Mana.Model.Scenario.ScenarioEventType)(dict.Contains("EventType") && dict["EventType"] != null ? int.Parse(dict["EventType"].ToString()) : 0);
			PrefabName = dict.Contains("PrefabName") && dict["PrefabName"] != null ? dict["PrefabName"].ToString() : null;
			AnimationName = dict.Contains("AnimationName") && dict["AnimationName"] != null ? dict["AnimationName"].ToString() : null;
			CommandType = (Mana.Model.Scenario.ScenarioCommandType)(dict.Contains("CommandType") && dict["CommandType"] != null ? int.Parse(dict["CommandType"].ToString()) : 0);
			VoiceFile = dict.Contains("VoiceFile") && dict["VoiceFile"] != null ? dict["VoiceFile"].ToString() : null;
			SoundFile = dict.Contains("SoundFile") && dict["SoundFile"] != null ? dict["SoundFile"].ToString() : null;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["AnimationId"] = (long)AnimationId;
			dict["GroupId"] = (long)GroupId;
			dict["StartFrameNum"] = (long)StartFrameNum;
			dict["EventType"] = (int)EventType;
			dict["PrefabName"] = PrefabName;
			dict["AnimationName"] = AnimationName;
			dict["CommandType"] = (int)CommandType;
			dict["VoiceFile"] = VoiceFile;
			dict["SoundFile"] = SoundFile;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.ScenarioAnimationMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

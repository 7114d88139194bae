#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaCpuDeckのエントリーレコードを格納するクラス。
	/// </summary>
	public class ArenaCpuDeckMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public ArenaCpuDeckMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

			CardIds = new uint[0];
		}

		public ArenaCpuDeckMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public uint GuardianId { get; protected set; }

		public uint[] CardIds { get; protected set; }

		public bool IsValid { get; protected set; }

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
			GuardianId = dict.Contains("GuardianId") && dict["GuardianId"] != null ? uint.Parse(dict["GuardianId"].ToString()) : 0u;
			CardIds = dict.Contains("CardIds") && dict["CardIds"] != null ? ((System.Collections.IList)dict["CardIds"]).OfType<object>().Select((____) => ____ != null ? uint.Parse(____.ToString()) : 0u).ToArray() : null;
			IsValid = dict.Contains("IsValid") && dict["IsValid"] != null ? bool.Parse(dict["IsValid"].ToString()) : false;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["GuardianId"] = (long)GuardianId;
			dict["CardIds"] = CardIds != null ? CardIds.Select((____) => (long)____).ToArray() : null;
			dict["IsValid"] = IsValid;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.ArenaCpuDeckMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// GachaHallのエントリーレコードを格納するクラス。
	/// </summary>
	public class GachaHallMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public GachaHallMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

		}

		public GachaHallMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public uint DispOrder { get; protected set; }

		public string InfoUniqueKey { get; protected set; }

		public Mana.Model.Gacha.PayableResourceType PayableResourceType { get; protected set; }

		public uint TimeLimitedSaleRankIdThreshold { get; protected set; }

		public uint TimeLimitedSaleSpan { get; protected set; }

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
			DispOrder = dict.Contains("DispOrder") && dict["DispOrder"] != null ? uint.Parse(dict["DispOrder"].ToString()) : 0u;
			InfoUniqueKey = dict.Contains("InfoUniqueKey") && dict["InfoUniqueKey"] != null ? dict["InfoUniqueKey"].ToString() : null;
			PayableResourceType = (Mana.Model.Gacha.PayableResourceType)(dict.Contains("PayableResourceType") && dict["PayableResourceType"] != null ? int.Parse(dict["PayableResourceType"].ToString()) : 0);
			TimeLimitedSaleRankIdThreshold = dict.Contains("TimeLimitedSaleRankIdThreshold") && dict["TimeLimitedSaleRankIdThreshold"] != null ? uint.Parse(dict["TimeLimitedSaleRankIdThreshold"].ToString()) : 0u;
			TimeLimitedSaleSpan = dict.Contains("TimeLimitedSaleSpan") && dict["TimeLimitedSaleSpan"] != null ? uint.Parse(dict["TimeLimitedSaleSpan"].ToString()) : 0u;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["DispOrder"] = (long)DispOrder;
			dict["InfoUniqueKey"] = InfoUniqueKey;
			dict["PayableResourceType"] = (int)PayableResourceType;
			dict["TimeLimitedSaleRankIdThreshold"] = (long)TimeLimitedSaleRankIdThreshold;
			dict["TimeLimitedSaleSpan"] = (long)TimeLimitedSaleSpan;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.GachaHallMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

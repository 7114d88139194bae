#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// Expansionのエントリーレコードを格納するクラス。
	/// </summary>
	public class ExpansionMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public ExpansionMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.
			DisplayOrder = new GuardProperty.GuardInt();
		}

		public ExpansionMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public GuardProperty.GuardInt DisplayOrder { get; protected set; }

		public string ReleaseDate { get; protected set; }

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
			DisplayOrder = dict.Contains("DisplayOrder") && dict["DisplayOrder"] != null ? GuardProperty.GuardInt.Parse(dict["DisplayOrder"].ToString()) : new GuardProperty.GuardInt();
			ReleaseDate = dict.Contains("ReleaseDate") && dict["ReleaseDate"] != null ? dict["ReleaseDate"].ToString() : null;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["DisplayOrder"] = (long)(int)DisplayOrder;
			dict["ReleaseDate"] = ReleaseDate;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.ExpansionMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaPickGuardianWeightのエントリーレコードを格納するクラス。
	/// </summary>
	public class ArenaPickGuardianWeightMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public ArenaPickGuardianWeightMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.
			Weight = new GuardProperty.GuardUint();
		}

		public ArenaPickGuardianWeightMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public GuardProperty.GuardUint Weight { get; protected set; }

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
			Weight = dict.Contains("Weight") && dict["Weight"] != null ? GuardProperty.GuardUint.Parse(dict["Weight"].ToString()) : new GuardProperty.GuardUint();
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["Weight"] = (long)(uint)Weight;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.ArenaPickGuardianWeightMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

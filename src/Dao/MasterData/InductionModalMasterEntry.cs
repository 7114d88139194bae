#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// InductionModalのエントリーレコードを格納するクラス。
	/// The modal's texts are in InductionModalTextMaster.
	/// </summary>
	public class InductionModalMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public InductionModalMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

		}

		public InductionModalMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public Mana.Model.Induction.ConditionType ConditionType { get; protected set; }

		public uint ConditionId { get; protected set; }

		public Mana.Model.Induction.ShowingPlace ShowingPlace { get; protected set; }

		public Mana.Model.Induction.ModalType ModalType { get; protected set; }

		public string Param1 { get; protected set; }

		public uint CharacterId { get; protected set; }

		public string VoiceName { get; protected set; }

		public string DescriptionImageName { get; protected set; }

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
			ConditionType = (Mana.Model.Induction.ConditionType)(dict.Contains("ConditionType") && dict["ConditionType"] != null ? int.Parse(dict["ConditionType"].ToString()) : 0);
			ConditionId = dict.Contains("ConditionId") && dict["ConditionId"] != null ? uint.Parse(dict["ConditionId"].ToString()) : 0u;
			ShowingPlace = (Mana.Model.Induction.ShowingPlace)(dict.Contains("ShowingPlace") && dict["ShowingPlace"] != null ? int.Parse(dict["ShowingPlace"].ToString()) : 0);
			ModalType = (Mana.Model.Induction.ModalType)(dict.Contains("ModalType") && dict["ModalType"] != null ? int.Parse(dict["ModalType"].ToString()) : 0);
			Param1 = dict.Contains("Param1") && dict["Param1"] != null ? dict["Param1"].ToString() : null;
			CharacterId = dict.Contains("CharacterId") && dict["CharacterId"] != null ? uint.Parse(dict["CharacterId"].ToString()) : 0u;
			VoiceName = dict.Contains("VoiceName") && dict["VoiceName"] != null ? dict["VoiceName"].ToString() : null;
			DescriptionImageName = dict.Contains("DescriptionImageName") && dict["DescriptionImageName"] != null ? dict["DescriptionImageName"].ToString() : null;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["ConditionType"] = (int)ConditionType;
			dict["ConditionId"] = (long)ConditionId;
			dict["ShowingPlace"] = (int)ShowingPlace;
			dict["ModalType"] = (int)ModalType;
			dict["Param1"] = Param1;
			dict["CharacterId"] = (long)CharacterId;
			dict["VoiceName"] = VoiceName;
			dict["DescriptionImageName"] = DescriptionImageName;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.InductionModalMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

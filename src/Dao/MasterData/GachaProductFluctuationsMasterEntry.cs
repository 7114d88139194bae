#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// GachaProductFluctuationsのエントリーレコードを格納するクラス。
	/// </summary>
	public class GachaProductFluctuationsMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public GachaProductFluctuationsMasterEntry()
		{
			// Guarded values and lists start empty, not null, for rows built without a dictionary.

		}

		public GachaProductFluctuationsMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}

		#region Properties

		public Mana.Model.Gacha.GachaType GachaType { get; protected set; }

		public Mana.Dao.MasterData.CurrencyType CurrencyType { get; protected set; }

		public int PurchaseTimes { get; protected set; }

		public Mana.Dao.MasterData.ProductLabel ProductLabel { get; protected set; }

		public bool IsRepeat { get; protected set; }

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
			GachaType = (Mana.Model.Gacha.GachaType)(dict.Contains("GachaType") && dict["GachaType"] != null ? int.Parse(dict["GachaType"].ToString()) : 0);
			CurrencyType = (Mana.Dao.MasterData.CurrencyType)(dict.Contains("CurrencyType") && dict["CurrencyType"] != null ? int.Parse(dict["CurrencyType"].ToString()) : 0);
			PurchaseTimes = dict.Contains("PurchaseTimes") && dict["PurchaseTimes"] != null ? int.Parse(dict["PurchaseTimes"].ToString()) : 0;
			ProductLabel = (Mana.Dao.MasterData.ProductLabel)(dict.Contains("ProductLabel") && dict["ProductLabel"] != null ? int.Parse(dict["ProductLabel"].ToString()) : 0);
			IsRepeat = dict.Contains("IsRepeat") && dict["IsRepeat"] != null ? bool.Parse(dict["IsRepeat"].ToString()) : false;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			// Numbers are written widened to long and enums as int, the forms Init reads back.
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["GachaType"] = (int)GachaType;
			dict["CurrencyType"] = (int)CurrencyType;
			dict["PurchaseTimes"] = (long)PurchaseTimes;
			dict["ProductLabel"] = (int)ProductLabel;
			dict["IsRepeat"] = IsRepeat;
			return dict;
		}

		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new Mana.Dao.MasterData.GachaProductFluctuationsMasterEntry(this.ToDict());
		}

		#endregion
	}
}
#pragma warning restore 1591

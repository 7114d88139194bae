/*
 * Holds one banner row: an image path, banner and condition types, a condition id, a display
 * order, a beginner flag, and start and end strings. Init reads these from a dictionary, and
 * ToDict writes the same keys into a new dictionary. Clone copies an entry through that output and
 * the forwarding constructor. SchemaConvertion is empty, so rows are not changed per schema
 * version.
 */
using System.Collections.Generic;
using Mana.Model;
using TeldaRel.Transaction;
using Mana.Model.MainMenu;
using TeldaRel;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// Bannerのエントリーレコードを格納するクラス。
	/// </summary>
	public class BannerMasterEntry : DaoEntry, ISchemaConvertible
	{
		public BannerMasterEntry()
		{
			// Sets ID from a default GuardUint converted to uint, which the other entries'
			// constructors do not do; the remaining guarded properties get default objects, and
			// both enums start at 0.
			ID = (uint)new GuardProperty.GuardUint();
			ImagePath = new GuardProperty.GuardString();
			ConditionId = new GuardProperty.GuardUint();
			DisplayOrder = new GuardProperty.GuardInt();
			IsForBeginner = new GuardProperty.GuardBool();
			StartedAt = new GuardProperty.GuardString();
			EndedAt = new GuardProperty.GuardString();
		}

		public BannerMasterEntry(System.Collections.IDictionary dict):
		base(dict)
		{

		}

		#region Properties

		/// <summary>
		/// 画像パス
		/// </summary>
		public GuardProperty.GuardString ImagePath { get;protected set; }

		/// <summary>
		/// バナータイプ
		/// </summary>
		public Mana.Model.MainMenu.BannerType BannerType { get;protected set; }

		/// <summary>
		/// 条件タイプ
		/// </summary>
		public Mana.Model.MainMenu.BannerConditionType ConditionType { get;protected set; }

		/// <summary>
		/// 条件ID
		/// </summary>
		public GuardProperty.GuardUint ConditionId { get;protected set; }

		/// <summary>
		/// 表示優先度
		/// </summary>
		public GuardProperty.GuardInt DisplayOrder { get;protected set; }

		/// <summary>
		/// 初心者用かどうか
		/// </summary>
		public GuardProperty.GuardBool IsForBeginner { get;protected set; }

		/// <summary>
		/// 開始日時
		/// </summary>
		public GuardProperty.GuardString StartedAt { get;protected set; }

		/// <summary>
		/// 終了日時
		/// </summary>
		public GuardProperty.GuardString EndedAt { get;protected set; }

		#endregion

		#region Serialization

		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{


		}

		[Preserve]
		public override void Init(System.Collections.IDictionary dict)
		{
			// ID is parsed through GuardUint and then converted to uint; a null ID throws on
			// ToString.
			this.ID = (uint)GuardProperty.GuardUint.Parse(dict["ID"].ToString());
			// ImagePath, BannerType, DisplayOrder, StartedAt and EndedAt are read without a
			// Contains check, unlike ConditionType, ConditionId and IsForBeginner. BannerType and
			// DisplayOrder call ToString, so a null value for either one throws.
			ImagePath = GuardProperty.GuardString.Parse(dict["ImagePath"] as string);
			BannerType = (Mana.Model.MainMenu.BannerType)(int.Parse(dict["BannerType"].ToString()));
			// A missing key or a null value gives ConditionType 0; otherwise the parsed int is
			// cast to the enum without any limit on its value.
			ConditionType = (Mana.Model.MainMenu.BannerConditionType)(dict.Contains("ConditionType") ? dict["ConditionType"] != null ? int.Parse(dict["ConditionType"].ToString()) : 0 : 0);
			ConditionId = dict.Contains("ConditionId") ? dict["ConditionId"] != null ? GuardProperty.GuardUint.Parse(dict["ConditionId"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
			DisplayOrder = GuardProperty.GuardInt.Parse(dict["DisplayOrder"].ToString());
			// The flag is parsed from the value's text, so a stored bool true reaches
			// GuardBool.Parse as "True"; a missing key or a null value gives a default GuardBool.
			IsForBeginner = dict.Contains("IsForBeginner") ? dict["IsForBeginner"] != null ? GuardProperty.GuardBool.Parse(dict["IsForBeginner"].ToString()) : new GuardProperty.GuardBool() : new GuardProperty.GuardBool();
			// Start and end times are kept as raw strings; nothing in this class parses them as
			// dates or compares them.
			StartedAt = GuardProperty.GuardString.Parse(dict["StartedAt"] as string);
			EndedAt = GuardProperty.GuardString.Parse(dict["EndedAt"] as string);
		}

		[Preserve]
		public override System.Collections.IDictionary ToDict()
		{
			var dict = new Dictionary<string, object>();
			dict["ID"] = (long)this.ID;
			dict["ImagePath"] = (string)ImagePath;
			dict["BannerType"] = (int)BannerType;
			dict["ConditionType"] = (int)ConditionType;
			dict["ConditionId"] = (long)ConditionId;
			dict["DisplayOrder"] = (long)DisplayOrder;
			// The flag is stored as a real bool, and Init later reads it back through ToString.
			dict["IsForBeginner"] = (bool)IsForBeginner;
			dict["StartedAt"] = (string)StartedAt;
			dict["EndedAt"] = (string)EndedAt;
			return dict;
		}

		[Preserve]
		public override DaoEntry Clone()
		{
			// Makes a copy through a new dictionary, so the copy does not reuse this entry's guard
			// objects.
			return new BannerMasterEntry(ToDict());
		}

		#endregion
	}
}

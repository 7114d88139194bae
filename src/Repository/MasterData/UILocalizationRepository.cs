/*
 * Builds UILocalizationModel objects from a UI localization master entry and the text master entry
 * sharing its ID, both read through the injected master context.
 */
using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.Repository.MasterData
{
	public class UILocalizationRepository : MasterDaoRepositoryBase<UILocalizationMaster, UILocalizationMasterEntry, UILocalizationModel>
	{
		private IDefaultMasterContext _masterContext;

		public UILocalizationRepository()
		{
		}

		public UILocalizationRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		public static UILocalizationRepository GetRepository()
		{
			return new UILocalizationRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// ID 0 returns null. A missing master entry goes to MANA_ASSERT, while a missing text
		/// entry reaches _CreateByEntry as null.
		/// </summary>
		public override UILocalizationModel CreateById(uint id)
		{
			if (id == 0u)
			{
				return null;
			}
			UILocalizationMasterEntry entry = _masterContext.UILocalizationMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(entry, ErrorCode.IS_NULL, "UILocalizationのID:" + id.ToString() + "がnullです", new object[0]);
			UILocalizationTextMasterEntry entry2 = _masterContext.UILocalizationTextMaster.GetEntry(id);
			return _CreateByEntry(entry, entry2);
		}

		public override List<UILocalizationModel> CreateAll()
		{
			// Builds one model per master entry in GetAllEntries order, each through CreateById,
			// so every entry is looked up again by its ID.
			IList<UILocalizationMasterEntry> allEntries = _masterContext.UILocalizationMaster.GetAllEntries();
			List<UILocalizationModel> list = new List<UILocalizationModel>();
			for (int i = 0; i < allEntries.Count; i++)
			{
				list.Add(CreateById(allEntries[i].ID));
			}
			return list;
		}

		private UILocalizationModel _CreateByEntry(UILocalizationMasterEntry daoEntry, UILocalizationTextMasterEntry textDaoEntry)
		{
			// A missing text entry is replaced by an empty one. In debug builds Key and Value,
			// like any property other than ID and IDAsString, are set to a message carrying the
			// ID.
			if (textDaoEntry == null)
			{
				textDaoEntry = new UILocalizationTextMasterEntry();
				if (Debug.isDebugBuild)
				{
					global::System.Reflection.PropertyInfo[] properties = textDaoEntry.GetType().GetProperties();
					foreach (global::System.Reflection.PropertyInfo propertyInfo in properties)
					{
						if (!(propertyInfo.Name == "ID") && !(propertyInfo.Name == "IDAsString"))
						{
							propertyInfo.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
						}
					}
				}
			}
			return new UILocalizationModel(daoEntry.ID, textDaoEntry.Key, textDaoEntry.Value);
		}
	}
}

/*
 * Builds TipsModel objects from a tips master entry and the text master entry sharing its ID,
 * reading both through the injected master context, and offers a list limited to available tips.
 */
using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.Repository.MasterData
{
	public class TipsRepository : MasterDaoRepositoryBase<TipsMaster, TipsMasterEntry, TipsModel>
	{
		private IDefaultMasterContext _masterContext;

		public TipsRepository()
		{
		}

		public TipsRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		public static TipsRepository GetRepository()
		{
			return new TipsRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// ID 0 yields null. A missing tips entry goes to MANA_ASSERT, and a missing text entry
		/// reaches _CreateByEntry as null.
		/// </summary>
		public override TipsModel CreateById(uint id)
		{
			if (id == 0u)
			{
				return null;
			}
			TipsMasterEntry entry = _masterContext.TipsMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(entry, ErrorCode.IS_NULL, "TipsのID:" + id.ToString() + "がnullです", new object[0]);
			TipsTextMasterEntry entry2 = _masterContext.TipsTextMaster.GetEntry(id);
			return _CreateByEntry(entry, entry2);
		}

		public override List<TipsModel> CreateAll()
		{
			IList<TipsMasterEntry> allEntries = _masterContext.TipsMaster.GetAllEntries();
			List<TipsModel> list = new List<TipsModel>();
			for (int i = 0; i < allEntries.Count; i++)
			{
				list.Add(CreateById(allEntries[i].ID));
			}
			return list;
		}

		private TipsModel _CreateByEntry(TipsMasterEntry daoEntry, TipsTextMasterEntry textDaoEntry)
		{
			// An empty text entry replaces a missing one. In debug builds its properties other
			// than ID and IDAsString get a message naming the tips ID, so title and content are
			// not blank.
			if (textDaoEntry == null)
			{
				textDaoEntry = new TipsTextMasterEntry();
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
			return new TipsModel(daoEntry.ID, daoEntry.IsAvailable, textDaoEntry.TipsTitle, textDaoEntry.TipsContent);
		}
		public List<TipsModel> CreateAvailableTipsList()
		{
			// Filters after building, so a model is created for every entry, unavailable ones
			// included, before IsAvailable drops them.
			return CreateAll().Where(instance => instance.IsAvailable).ToList();
		}
	}
}

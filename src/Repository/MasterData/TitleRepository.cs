/*
 * Builds TitleModel objects from a title master entry and the text master entry with the same ID,
 * and lists the titles flagged as unlocked from the start.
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
	public class TitleRepository : MasterDaoRepositoryBase<TitleMaster, TitleMasterEntry, TitleModel>
	{
		private IDefaultMasterContext _masterContext;

		public TitleRepository()
		{
		}

		public TitleRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		public static TitleRepository GetRepository()
		{
			return new TitleRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// ID 0 returns null without a lookup. A missing title entry is handed to MANA_ASSERT, and
		/// a missing text entry passes on as null.
		/// </summary>
		public override TitleModel CreateById(uint id)
		{
			if (id == 0u)
			{
				return null;
			}
			TitleMasterEntry entry = _masterContext.TitleMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(entry, ErrorCode.IS_NULL, "TitleのID:" + id.ToString() + "がnullです", new object[0]);
			TitleTextMasterEntry entry2 = _masterContext.TitleTextMaster.GetEntry(id);
			return _CreateByEntry(entry, entry2);
		}

		public override List<TitleModel> CreateAll()
		{
			IList<TitleMasterEntry> allEntries = _masterContext.TitleMaster.GetAllEntries();
			List<TitleModel> list = new List<TitleModel>();
			for (int i = 0; i < allEntries.Count; i++)
			{
				list.Add(CreateById(allEntries[i].ID));
			}
			return list;
		}

		private TitleModel _CreateByEntry(TitleMasterEntry daoEntry, TitleTextMasterEntry textDaoEntry)
		{
			// A missing text entry becomes an empty one. Debug builds fill its non-ID properties
			// with a message naming the title ID, so Name still carries text.
			if (textDaoEntry == null)
			{
				textDaoEntry = new TitleTextMasterEntry();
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
			return new TitleModel(daoEntry.ID, daoEntry.IsInitialUnlocked, textDaoEntry.Name);
		}
		public List<TitleModel> CreateInitialUnlockedTitleList()
		{
			// Unlike the tips list, the IsInitialUnlocked filter runs on master entries through
			// GetAllMatchedEntry before any model is built; each match is then rebuilt through
			// CreateById.
			IList<TitleMasterEntry> allMatchedEntry = GetAllMatchedEntry((TitleMasterEntry instance) => instance.IsInitialUnlocked);
			return allMatchedEntry.Select((TitleMasterEntry entry) => CreateById(entry.ID)).ToList();
		}
	}
}

/*
 * Builds skill keyword models by joining each keyword master row, which holds a string key, with
 * the text row of the same ID that supplies the name and description. Lookups go by ID through the
 * given context, or by key through CreateByKey, which finds the row with the base repository and
 * then rebuilds it by ID. A static key-to-model dictionary built from MasterContextMap.Default
 * caches the whole table until ClearCache is called.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using static Mana.Model.Config;

namespace Mana.Repository.MasterData
{
	public class SkillKeywordRepository : MasterDaoRepositoryBase<SkillKeywordMaster, SkillKeywordMasterEntry, SkillKeywordModel>
	{

		private IDefaultMasterContext _masterContext;

		public SkillKeywordRepository()
		{
		}

		public SkillKeywordRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}
		public static SkillKeywordRepository GetRepository()
		{
			return new SkillKeywordRepository(MasterContextMap.Default);
		}

		public override SkillKeywordModel CreateById(uint id)
		{
			if (id == 0)
			{
				return null;
			}

			SkillKeywordMasterEntry daoEntry = this._masterContext.SkillKeywordMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(daoEntry, ErrorCode.IS_NULL, "SkillKeywordのID:" + id + "がnullです");
			SkillKeywordTextMasterEntry textDaoEntry = this._masterContext.SkillKeywordTextMaster.GetEntry(id);
			SkillKeywordModel e = this._CreateByEntry(daoEntry, textDaoEntry);
			return e;
		}

		public override List<SkillKeywordModel> CreateAll()
		{
			IList<SkillKeywordMasterEntry> daoEntryList = this._masterContext.SkillKeywordMaster.GetAllEntries();

			List<SkillKeywordModel> entryList = new List<SkillKeywordModel>();

			for (int i = 0; i < daoEntryList.Count; i++)
			{
				entryList.Add(this.CreateById(daoEntryList[i].ID));
			}
			return entryList;
		}

		#region ModelCreate

		private SkillKeywordModel _CreateByEntry(SkillKeywordMasterEntry daoEntry, SkillKeywordTextMasterEntry textDaoEntry)
		{
			if (textDaoEntry == null)
			{
				textDaoEntry = new SkillKeywordTextMasterEntry();
				// Debug builds fill the placeholder's properties other than ID and IDAsString with
				// a message naming the missing ID. Release builds leave the new entry's defaults.
				if (UnityEngine.Debug.isDebugBuild)
				{
					var properties = textDaoEntry.GetType().GetProperties();
					foreach (var property in properties)
					{
						if (property.Name == "ID") continue;
						if (property.Name == "IDAsString") continue;
						property.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
					}
				}
			}

			SkillKeywordModel e = new SkillKeywordModel(
				daoEntry.ID,
				daoEntry.Key,
				textDaoEntry.Name,
				textDaoEntry.Description);
			return e;
		}
		#endregion
		public SkillKeywordModel CreateByKey(string key)
		{
			// Takes the first row whose Key equals key under case-sensitive ordinal comparison,
			// then rebuilds it through CreateById so that the text row is joined.
			SkillKeywordMasterEntry daoEntry = GetFirstMatchedEntry((SkillKeywordMasterEntry instance) => instance.Key == key);
			return CreateById(daoEntry.ID);
		}

		public static void ClearCache()
		{
			// Setting the map to null makes the next GetKeyToSkillKeywordModelMap call rebuild it
			// from the current default context.
			_keyToSkillKeywordModelMap = null;
		}

		private static Dictionary<string, SkillKeywordModel> _keyToSkillKeywordModelMap;
		public static Dictionary<string, SkillKeywordModel> GetKeyToSkillKeywordModelMap()
		{
			if (_keyToSkillKeywordModelMap != null) return _keyToSkillKeywordModelMap;

			// ToDictionary throws if two keywords share a key or if any key is null. The map is a
			// single shared instance, so any change a caller makes is seen by every later caller.
			_keyToSkillKeywordModelMap = GetRepository().CreateAll().ToDictionary(e => e.Key, e => e);

			return _keyToSkillKeywordModelMap;
		}
	}
}

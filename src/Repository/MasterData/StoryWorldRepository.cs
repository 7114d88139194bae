/*
 * Builds StoryWorldModel objects by pairing each story world master entry with the text master
 * entry of the same ID, and answers episode and unlock queries over them. Lookups by ID and the
 * full list read through _masterContext. The episode and lock-condition queries pick entries
 * through the base class's GetAllMatchedEntry or GetEntry. They keep only those whose StartDate
 * and EndDate bracket the caller's now, and rebuild each of those through CreateById.
 */
using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Library;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace Mana.Repository.MasterData
{
	public class StoryWorldRepository : MasterDaoRepositoryBase<StoryWorldMaster, StoryWorldMasterEntry, StoryWorldModel>
	{
		private IDefaultMasterContext _masterContext;

		public StoryWorldRepository()
		{
		}

		public StoryWorldRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		public static StoryWorldRepository GetRepository()
		{
			return new StoryWorldRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// ID 0 returns null before any lookup. A missing world entry goes to MANA_ASSERT, while a
		/// missing text entry is passed on as null and handled in _CreateByEntry.
		/// </summary>
		public override StoryWorldModel CreateById(uint id)
		{
			if (id == 0u)
			{
				return null;
			}
			StoryWorldMasterEntry entry = _masterContext.StoryWorldMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(entry, ErrorCode.IS_NULL, "StoryWorldのID:" + id.ToString() + "がnullです", new object[0]);
			StoryWorldTextMasterEntry entry2 = _masterContext.StoryWorldTextMaster.GetEntry(id);
			return _CreateByEntry(entry, entry2);
		}

		public override List<StoryWorldModel> CreateAll()
		{
			IList<StoryWorldMasterEntry> allEntries = _masterContext.StoryWorldMaster.GetAllEntries();
			List<StoryWorldModel> list = new List<StoryWorldModel>();
			for (int i = 0; i < allEntries.Count; i++)
			{
				list.Add(CreateById(allEntries[i].ID));
			}
			return list;
		}

		private StoryWorldModel _CreateByEntry(StoryWorldMasterEntry daoEntry, StoryWorldTextMasterEntry textDaoEntry)
		{
			// Without a text entry the model is still built, from an empty one. In debug builds
			// every property except ID and IDAsString is set through reflection to a message
			// carrying the world ID, so the gap is visible in the model's text.
			if (textDaoEntry == null)
			{
				textDaoEntry = new StoryWorldTextMasterEntry();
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
			return new StoryWorldModel(daoEntry.ID, daoEntry.EpisodeId, daoEntry.ImageId, daoEntry.BgmName, daoEntry.DisplayOrder, daoEntry.LockConditionWorldIds, daoEntry.StartDate, daoEntry.EndDate, textDaoEntry.Name, textDaoEntry.SubName, textDaoEntry.RubyName, textDaoEntry.LockConditionDescription);
		}
		public List<StoryWorldModel> CreateByEpisodeId(uint episodeId, DateTime now)
		{
			IList<StoryWorldMasterEntry> allMatchedEntry = GetAllMatchedEntry((StoryWorldMasterEntry entry) => entry.EpisodeId == episodeId);
			return _CreateByValidWorld(allMatchedEntry, now);
		}

		/// <summary>
		/// 取得する際に現在日時を指定する必要があるので、現在日時を外側から指定させる
		/// </summary>
		public List<uint> GetOtherWorldIdList(uint worldId, DateTime now)
		{
			// An unknown worldId yields episode 0, so the search then runs over entries whose
			// EpisodeId is 0. Example: if worlds 10, 11 and 12 of episode 3 are all in period,
			// worldId 11 gives [10, 12].
			uint episodeId = GetEpisodeId(worldId);
			List<StoryWorldMasterEntry> worldList = _GetVaildWorldList(episodeId, now);
			return worldList.Where(entry => entry.ID != worldId).Select(entry => entry.ID).ToList();
		}

		public List<StoryWorldModel> CreateByLockConditionId(uint worldId, DateTime now)
		{
			// Selects the worlds that list worldId among their lock conditions; entries with a
			// null list are skipped rather than reaching Contains.
			IList<StoryWorldMasterEntry> allMatchedEntry = GetAllMatchedEntry((StoryWorldMasterEntry entry) => entry.LockConditionWorldIds != null && entry.LockConditionWorldIds.Contains(worldId));
			return _CreateByValidWorld(allMatchedEntry, now);
		} 
		
		private List<StoryWorldModel> _CreateByValidWorld(IList<StoryWorldMasterEntry> worldList, DateTime now)
		{
			return worldList.Where(world => DateTimeUtil.IsInPeriod(now, world.StartDate, world.EndDate, "yyyy/MM/dd HH:mm:ss")).Select(entry => CreateById(entry.ID)).ToList();
		}

		private List<StoryWorldMasterEntry> _GetVaildWorldList(uint episodeId, DateTime now)
		{
			IList<StoryWorldMasterEntry> allMatchedEntry = GetAllMatchedEntry((StoryWorldMasterEntry entry) => entry.EpisodeId == episodeId);
			return allMatchedEntry.Where(world => DateTimeUtil.IsInPeriod(now, world.StartDate, world.EndDate, "yyyy/MM/dd HH:mm:ss")).ToList();
		}

		public uint GetEpisodeId(uint worldId)
		{
			StoryWorldMasterEntry entry = GetEntry(worldId);
			// Returns 0 when no entry exists for worldId.
			return entry?.EpisodeId ?? 0;
		}
		public bool Exists(uint worldId)
		{
			return GetEntry(worldId) != null;
		}
	}
}

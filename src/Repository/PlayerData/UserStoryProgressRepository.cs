/*
 * Maps story progress entries, each keyed by a target ID and a StoryTargetType, to
 * UserStoryProgressModel and back, and answers progress questions for sets of targets. IsNew and
 * CreateByTarget read only the first entry found for a target and type. A target with no entry
 * counts as New: IsNew passes it, and CreateByTarget builds an unsaved New model for it.
 */
using System;
using MIDEFEN.Repository;
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Model.Story;

namespace Mana.Repository.PlayerData
{
	public class UserStoryProgressRepository : PlayerDaoRepositoryBase<UserStoryProgressData, UserStoryProgressDataEntry, UserStoryProgressModel>
	{
	    public override UserStoryProgressModel CreateById(uint id)
	    {
	        if (id == 0)
	        {
	            return null;
	        }
	        var daoEntry = GetEntry(id);
	        if (daoEntry == null)
	        {
	            return null;
	        }

	        return _CreateByEntry(daoEntry);
		}

	    public override List<UserStoryProgressModel> CreateAll()
		{
			return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		private UserStoryProgressModel _CreateByEntry(UserStoryProgressDataEntry daoEntry)
		{
			var modelEntry = new UserStoryProgressModel(
				id: daoEntry.ID,
				targetId: daoEntry.TargetId,
				targetType: daoEntry.TargetType,
				progress: daoEntry.Progress
			);
			return modelEntry;
		}

		public override void Store(UserStoryProgressModel model, IStorableDaoTransaction tx)
		{
			var entry = GetEntryOrInsert(model.ID, true);
			entry.TargetId = model.TargetId;
			entry.TargetType = model.TargetType;
			entry.Progress = model.Progress;
			tx.Register(entry);
		}

		/// <summary>
		/// Returns false as soon as any target has an entry whose progress is not New. Targets
		/// without entries pass, so an empty array, or one with nothing stored, yields true.
		/// </summary>
		public bool IsNew(uint[] targetIds,StoryTargetType targetType)
		{
            foreach (uint targetId in targetIds)
            {
                var result = GetFirstMatchedEntry(r => r.TargetId == targetId && r.TargetType == targetType);
                if(result != null && result.Progress != StoryProgress.New)
                {
                    return false;
                }
            }

            return true;
		}


		/// <summary>
		/// すべてクリア済みかどうかを返す
		/// </summary>
		public bool IsAllCleared(uint[] targetIds,StoryTargetType targetType)
		{
			// Stops at the first target that is not cleared. An empty array returns true here,
			// while IsAnyCleared returns false for one.
			for (int i = 0; i < targetIds.Length; i++)
			{
				var targetId = targetIds[i];
				if (!IsCleared(targetId, targetType))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// クリアー済みかの判定
		/// </summary>
		public bool IsCleared(uint targetId,StoryTargetType targetType)
		{
			// Progress is part of the predicate, so a target counts as cleared if any of its
			// entries is Cleared, not only the first.
			var result = GetFirstMatchedEntry(r => r.TargetId == targetId && r.TargetType == targetType && r.Progress == StoryProgress.Cleared);
			return result != null;
		}

		/// <summary>
		/// いずれかクリアーしていればTrue
		/// </summary>
		public bool IsAnyCleared(uint[] targetIds, StoryTargetType targetType)
		{
		    return targetIds.Any(targetId => IsCleared(targetId, targetType));
		}

		/// <summary>
		/// 進行情報を取得する
		/// </summary>
		public UserStoryProgressModel CreateByTarget(uint targetId, StoryTargetType targetType)
		{
			// With no matching entry, returns a New model with ID 0 that has not been stored.
			var result = GetFirstMatchedEntry(r => r.TargetId == targetId && r.TargetType == targetType);
			if (result == null)
			{
				return new UserStoryProgressModel(
					id: 0,
					targetId: targetId,
					targetType: targetType,
					progress: StoryProgress.New
				);
            }
            return _CreateByEntry(result);
		}

		/// <summary>
		/// データベースをすべて除く.
		/// イベント配布時になぜか進行データが残ってしまった時用.
		/// </summary>
		public void RemoveAll(IStorableDaoTransaction tx)
		{
            var entries = GetAllEntries();
            foreach (var entry in entries)
            {
                // Each removed entry is registered with the transaction so that the deletion is
                // recorded.
                RemoveEntry(entry);
				tx.Register(entry);
			}
		}
	}
}

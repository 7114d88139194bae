/*
 * Maps stored news-read-log entries to UserNewsReadLogModel objects and back, using the lookup,
 * insert and removal helpers of its base repository. Reads build models field by field. Writes
 * copy model fields onto an entry and register that entry with the caller's transaction. The list
 * overload of Store reconciles the whole stored set against a given list, keyed by news ID.
 */
using MIDEFEN.Repository;
using MIDEFEN.Domain.Collections.Generic;
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;

namespace Mana.Repository.PlayerData
{
	public class UserNewsReadLogRepository : PlayerDaoRepositoryBase<UserNewsReadLogData, UserNewsReadLogDataEntry, UserNewsReadLogModel>
	{
	    /// <summary>
	    /// ID 0 is treated as absent and returns null without a lookup; an ID with no stored entry
	    /// also returns null.
	    /// </summary>
	    public override UserNewsReadLogModel CreateById(uint id)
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

	    public override List<UserNewsReadLogModel> CreateAll()
		{
			return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		private UserNewsReadLogModel _CreateByEntry(UserNewsReadLogDataEntry daoEntry)
		{
			var modelEntry = new UserNewsReadLogModel(
				daoEntry.ID,
				daoEntry.NewsId,
				daoEntry.OpenAt
			);
			return modelEntry;
		}

		/// <summary>
		/// Loads the entry for the model's ID, or inserts one, then overwrites its fields, so an
		/// existing entry is updated in place before being registered.
		/// </summary>
		public override void Store(UserNewsReadLogModel model, IStorableDaoTransaction tx)
		{
			var entry = GetEntryOrInsert(model.ID, true);
			entry.NewsId = model.NewsId;
		    entry.OpenAt = model.OpenAt;
			tx.Register(entry);
		}

		/// <summary>
		/// The entry is registered only when RemoveEntry returns one, so the transaction records
		/// the deletion.
		/// </summary>
		public void Remove(UserNewsReadLogModel userNewsReadLogModel, IStorableDaoTransaction tx)
		{
			var entry = RemoveEntry(GetEntry(userNewsReadLogModel.ID));
		    if (entry != null)
		    {
                tx.Register(entry);
            }
		}

        /// <summary>
        /// Makes the stored logs match logModelList by news ID. The first pass keeps one stored log
        /// per news ID and removes the extras. The second pass writes only new or changed logs and
        /// strikes matched news IDs from the map. Whatever remains was not in the list and is
        /// removed. Example: stored A(news 5), B(news 5) and C(news 7), with a list of news 5 (same
        /// as A) and news 9, removes B, leaves news 5 unwritten, stores news 9 and removes C.
        /// </summary>
        public void Store(IList<UserNewsReadLogModel> logModelList, IStorableDaoTransaction tx)
        {
            var allModels = CreateAll();
            var toRemove = new TypedDictionary<int, UserNewsReadLogModel>();
            for (int i = 0, len = allModels.Count; i < len; ++i)
            {
                var readLogModel = allModels[i];
                if (toRemove.ContainsKey(readLogModel.NewsId))
                {
                    Remove(readLogModel, tx);
                }
                else
                {
                    toRemove.Add(readLogModel.NewsId, readLogModel);
                }
            }
            for (int i = 0, len = logModelList.Count; i < len; ++i)
            {
                var readLogModel = logModelList[i];
                if (toRemove.ContainsKey(readLogModel.NewsId))
                {
                    if (readLogModel.IsSame(toRemove[readLogModel.NewsId]) == false)
                    {
                        Store(readLogModel, tx);
                    }
                    toRemove.Remove(readLogModel.NewsId);
                }
                else
                {
                    Store(readLogModel, tx);
                }
            }
            foreach (var readLogModel in toRemove.GetValues())
            {
                Remove(readLogModel, tx);
            }
        }

        /// <summary>
        /// Builds an unsaved log with ID 0, the value CreateById treats as absent; nothing is
        /// written until it is stored.
        /// </summary>
        public UserNewsReadLogModel Create(int newsId,long openAt)
        {
            return new UserNewsReadLogModel(
                id: 0,
				newsId: newsId,
                openAt: openAt
            );
        }
    }
}

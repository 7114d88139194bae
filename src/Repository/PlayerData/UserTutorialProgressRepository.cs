/*
 * Converts tutorial progress entries, each a key with a value, to and from
 * UserTutorialProgressModel. Lookups by ID, by key and for all entries all pass through
 * _CreateByEntry. Store updates or inserts an entry by model ID and registers it with the caller's
 * transaction. Lookup by key never returns null. RemoveAllEntry registers the removal of every
 * entry with a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Dao.PlayerData;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using UnityEngine;

namespace Mana.Repository.PlayerData
{
    /// <summary>
    /// ユーザチュートリアル進捗リポジトリ
    /// </summary>
    public class UserTutorialProgressRepository : PlayerDaoRepositoryBase<UserTutorialProgressData, UserTutorialProgressDataEntry, UserTutorialProgressModel>
    {
        public override UserTutorialProgressModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }

            var entry = GetEntry(id);

            if (entry == null)
            {
                return null;
            }

            return _CreateByEntry(entry);
        }

        public override List<UserTutorialProgressModel> CreateAll()
        {
            return GetAllEntries().Select((entry) =>
            {
                return _CreateByEntry(entry);
            }).ToList();
        }

        private UserTutorialProgressModel _CreateByEntry(UserTutorialProgressDataEntry daoEntry)
        {
            var model = new UserTutorialProgressModel(daoEntry.ID, daoEntry.ProgressKey, daoEntry.ProgressValue);
            return model;
        }

        public override void Store(UserTutorialProgressModel model, IStorableDaoTransaction tx)
        {
            // Finds the entry for model.ID or inserts one, then overwrites both key and value
            // before registering it.
            var entry = GetEntryOrInsert(model.ID, isAutoIncrement: true);

            entry.ProgressKey = model.ProgressKey;
            entry.ProgressValue = model.ProgressValue;
            tx.Register(entry);
        }

        public UserTutorialProgressModel CreateByProgressKey(string progresskey)
        {
            // Matching uses string Equals on each stored key. The comparison is ordinal and
            // case-sensitive, and an entry whose key is null would throw here.
            var entry = GetFirstMatchedEntry(r => r.ProgressKey.Equals(progresskey));
            if (entry == null)
            {
                // A missing key yields a fresh model with ID 0 and value 0 instead of null, so
                // callers always get a usable model for that key.
                return new UserTutorialProgressModel(0, progresskey, 0);
            }
            return _CreateByEntry(entry);
        }

        public void RemoveAllEntry(IStorableDaoTransaction tx)
        {
            // ToList takes a snapshot first, so RemoveEntry never runs while GetAllEntries is
            // still being enumerated.
            var entrylist = GetAllEntries().ToList();
            foreach (var entry in entrylist)
            {
                // Each removal result is registered, so the deletions are committed together with
                // the rest of the transaction.
                tx.Register(RemoveEntry(entry));
            }
        }
    }
}

/*
 * Maps usable-guardian entries to UserUsableGuardianModel, which carries the guardian ID and
 * whether its unlock animation was watched. Reads go through _CreateByEntry. Store updates or
 * inserts an entry by model ID and registers it with the transaction. CreateByGuardianId returns
 * null when no entry holds the requested guardian.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Dao.PlayerData;
using static Mana.Model.Config;
using Mana.Model.PlayerData;
using UnityEngine;

namespace Mana.Repository.PlayerData
{
    /// <summary>
    /// 使用可能ガーディアンリポジトリ
    /// </summary>
    public class UserUsableGuardianRepository : PlayerDaoRepositoryBase<UserUsableGuardianData, UserUsableGuardianDataEntry, UserUsableGuardianModel>
    {
        public override UserUsableGuardianModel CreateById(uint id)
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

        public override List<UserUsableGuardianModel> CreateAll()
        {
            return GetAllEntries().Select((entry) =>
            {
                return _CreateByEntry(entry);
            }).ToList();
        }

        private UserUsableGuardianModel _CreateByEntry(UserUsableGuardianDataEntry daoEntry)
        {
			// GuardianId on the entry is not a plain uint. Reading it needs an explicit cast here,
			// and Store writes it through its Value property.
			var model = new UserUsableGuardianModel(daoEntry.ID, (uint)daoEntry.GuardianId, daoEntry.IsWatchedUnlockedAnimation );
            return model;
        }

        public override void Store(UserUsableGuardianModel model, IStorableDaoTransaction tx)
        {
            // Gets or inserts the entry for model.ID, then copies both fields before registering
            // it with the transaction.
            var entry = GetEntryOrInsert(model.ID, isAutoIncrement: true);

			entry.GuardianId.Value =  model.GuardianId;
			entry.IsWatchedUnlockedAnimation =  model.IsWatchedUnlockedAnimation;
            tx.Register(entry);
        }

        public UserUsableGuardianModel CreateByGuardianId(uint guardianId)
        {
			// Only the first entry whose GuardianId equals the given ID is used.
			var entry = GetFirstMatchedEntry(candidate => candidate.GuardianId == guardianId);

            if (entry != null)
            {
                return _CreateByEntry(entry);
            }

            return null;
        }
    }
}

/*
 * Reads and writes matching-adjustment entries as UserMatchingAdjustModel objects. Each entry
 * holds two counters, NumCPUMatchedEvent and NumCPUMatchedRank, and a ResetDateTime. CreateById
 * and CreateAll build models through _CreateByEntry. Store copies all three fields onto the entry
 * for the model's ID before registering it with the caller's transaction.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Library;

namespace Mana.Repository.PlayerData
{
    // マッチング調整情報
    public class UserMatchingAdjustRepository : PlayerDaoRepositoryBase<UserMatchingAdjustData, UserMatchingAdjustDataEntry, UserMatchingAdjustModel>
    {
        #region コンストラクタ

        public UserMatchingAdjustRepository()
        {
        }

        #endregion

        #region Repository

        public override UserMatchingAdjustModel CreateById(uint id)
        {
            // ID 0 and unknown IDs both return null, so callers must handle a missing record.
            if (id == 0)
            {
                return null;
            }

            var userMatchingAdjustEntry = GetEntry(id);
            if (userMatchingAdjustEntry == null)
            {
                return null;
            }

            return _CreateByEntry(userMatchingAdjustEntry);
        }

        public override List<UserMatchingAdjustModel> CreateAll()
        {
            var userExecutedGachaModels = GetAllEntries().Select(entry => _CreateByEntry(entry));
            return userExecutedGachaModels.ToList();
        }

        private UserMatchingAdjustModel _CreateByEntry(UserMatchingAdjustDataEntry daoEntry)
        {
            var model = new UserMatchingAdjustModel(daoEntry.ID, daoEntry.NumCPUMatchedEvent, daoEntry.NumCPUMatchedRank, daoEntry.ResetDateTime);
            return model;
        }

        public override void Store(UserMatchingAdjustModel model, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var entry = GetEntryOrInsert(model.ID, true);
            entry.NumCPUMatchedEvent.Value = model.NumCPUMatchedEvent;
            entry.NumCPUMatchedRank.Value = model.NumCPUMatchedRank;
            // ResetDateTime is copied as given; nothing here compares it with the current time or
            // clears the counters.
            entry.ResetDateTime.Value = model.ResetDateTime;

            tx.Register(entry);
        }

        #endregion
    }
}

/*
 * Keeps, per gacha hall, the time a gacha was last executed, stored as a UTC timestamp string.
 * Besides the usual lookup by record ID, entries can be found by GachaHallId.
 * SetExecutedDateTimeByGachaHallId uses that lookup to either create a record for a hall with none
 * or overwrite the timestamp of the existing one. All writes end by registering the entry with the
 * caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Library;

namespace Mana.Repository.PlayerData
{
    // ガチャ配布バリエーション情報
    public class UserExecutedGachaRepository : PlayerDaoRepositoryBase<UserExecutedGachaData, UserExecutedGachaDataEntry, UserExecutedGachaModel>
    {
        #region コンストラクタ

        public UserExecutedGachaRepository()
        {
        }

        #endregion

        #region Repository

        public override UserExecutedGachaModel CreateById(uint id)
        {
            // ID 0 and unknown IDs both return null.
            if (id == 0)
            {
                return null;
            }

            var userExecutedGachaEntry = GetEntry(id);
            if (userExecutedGachaEntry == null)
            {
                return null;
            }

            return _CreateByEntry(userExecutedGachaEntry);
        }

        public override List<UserExecutedGachaModel> CreateAll()
        {
            var userExecutedGachaModels = GetAllEntries().Select(entry => _CreateByEntry(entry));
            return userExecutedGachaModels.ToList();
        }

        private UserExecutedGachaModel _CreateByEntry(UserExecutedGachaDataEntry daoEntry)
        {
            // LastExecutedDateTime is passed through as the stored string, without parsing.
            var model = new UserExecutedGachaModel(daoEntry.ID, daoEntry.GachaHallId, daoEntry.LastExecutedDateTime);
            return model;
        }

        public override void Store(UserExecutedGachaModel model, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var entry = GetEntryOrInsert(model.ID, true);
            entry.GachaHallId.Value = model.GachaHallId;
            entry.LastExecutedDateTime.Value = model.LastExecutedDateTime;

            tx.Register(entry);
        }

        #endregion

        #region ユーザガチャ情報操作

        /// <summary>
        /// Returns the first entry whose GachaHallId matches; hall ID 0 returns null without
        /// searching.
        /// </summary>
        public UserExecutedGachaModel CreateByGachaHallId(uint gachaHallId)
        {
            if (gachaHallId == 0)
            {
                return null;
            }

            var userExecutedGachaEntry = GetFirstMatchedEntry(entry => entry.GachaHallId == gachaHallId);
            if (userExecutedGachaEntry == null)
            {
                return null;
            }

            return _CreateByEntry(userExecutedGachaEntry);
        }

        public void SetExecutedDateTimeByGachaHallId(uint gachaHallId, DateTime executedDateTime, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var executedGacha = CreateByGachaHallId(gachaHallId);
            if (executedGacha == null)
            {
                // A new record gets ID 0, and the time is converted to UTC and formatted with
                // DateTime.ToString, which follows the current culture's default format.
                executedGacha = new UserExecutedGachaModel(
                    0,
                    gachaHallId,
                    executedDateTime.ToUniversalTime().ToString()
                    );
                Store(executedGacha, tx);
            }
            else
            {
                // For an existing hall only LastExecutedDateTime is rewritten, on the entry with
                // that record's ID; GachaHallId stays as stored.
                var entry = GetEntryOrInsert(executedGacha.ID, true);
                entry.LastExecutedDateTime.Value = executedDateTime.ToUniversalTime().ToString();
                tx.Register(entry);
            }
        }

        #endregion
    }
}

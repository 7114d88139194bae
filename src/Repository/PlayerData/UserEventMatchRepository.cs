/*
 * Maps event-match entries to UserEventMatchModel and writes models back field by field.
 * CreateById and CreateAll both build models through _CreateByEntry, and Store ends by registering
 * the updated entry with the caller's transaction. The opponent list is the only field that needs
 * conversion, between GuardProperty.GuardUint wrappers on the entry and plain uint values on the
 * model.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Library;

namespace Mana.Repository.PlayerData
{
    // イベントマッチ情報
    public class UserEventMatchRepository : PlayerDaoRepositoryBase<UserEventMatchData, UserEventMatchDataEntry, UserEventMatchModel>
    {
        #region Repository

        public override UserEventMatchModel CreateById(uint id)
        {
            // ID 0 and unknown IDs both give null.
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

        public override List<UserEventMatchModel> CreateAll()
        {
            // Each entry becomes one model, in the order GetAllEntries yields them.
            var models = GetAllEntries().Select(entry => _CreateByEntry(entry));
            return models.ToList();
        }

        private UserEventMatchModel _CreateByEntry(UserEventMatchDataEntry daoEntry)
        {
            // A null OpponentUserIds on the entry becomes an empty array, so the model never
            // receives null there; stored wrappers 5 and 9 give {5, 9}, and no stored list gives
            // {}.
            var model = new UserEventMatchModel(
                                daoEntry.ID,
                                daoEntry.EventId,
                                daoEntry.EventLeagueId,
                                daoEntry.WinNum,
                                daoEntry.LoseNum,
                                daoEntry.Point,
                                daoEntry.Rate,
                                daoEntry.ContinuousWinNum,
                                daoEntry.State,
                                daoEntry.FinalRankOrder,
                                daoEntry.RankId,
                                daoEntry.OpponentUserIds != null ?
                                daoEntry.OpponentUserIds.Select(opponentUserId => opponentUserId.Value).ToArray() :
                                new uint[] { });
            return model;
        }

        public override void Store(UserEventMatchModel model, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var entry = GetEntryOrInsert(model.ID, true);
            entry.EventId.Value = model.EventId;
            entry.EventLeagueId.Value = model.EventLeagueId;
            entry.WinNum.Value = model.WinNum;
            entry.LoseNum.Value = model.LoseNum;
            entry.Point.Value = model.Point;
            entry.Rate.Value = model.Rate;
            entry.ContinuousWinNum.Value = model.ContinuousWinNum;
            entry.State.Value = model.State;
            entry.FinalRankOrder.Value = model.FinalRankOrder;
            entry.RankId.Value = model.RankId;
            // The opponent array is replaced as a whole rather than merged, each uint wrapped in a
            // new GuardUint.
            entry.OpponentUserIds = model.OpponentUserIds.Select(opponentUserId => new GuardProperty.GuardUint(opponentUserId)).ToArray();

            tx.Register(entry);
        }

        #endregion

    }
}

/*
 * Holds mission progress, each entry pairing a MissionID with a status, a current count and a
 * reset time. CreateById and CreateAll build models without mission master data. GetByMissionId,
 * GetAll and CreateNewRecord attach the master mission from _missionRepository, so they need an
 * instance built with a MissionRepository, as GetRepository does. Records are keyed by mission ID:
 * CreateNewRecord uses the mission ID as the record ID, and StoreByMissionID looks up the entry by
 * that same ID.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Model.MasterData;
using Mana.Model.Mission;
using Mana.Library;
using Mana.MasterContext;
using Mana.Repository.MasterData;

namespace Mana.Repository.PlayerData
{
    // ユーザーミッション情報
    public class UserMissionRepository : PlayerDaoRepositoryBase<UserMissionData, UserMissionDataEntry, UserMissionModel>
    {
        /// <summary>
        /// Null when the parameterless constructor is used; only the master-data lookups depend on
        /// it.
        /// </summary>
        private MissionRepository _missionRepository;

        #region コンストラクタ

        public UserMissionRepository()
        {
        }

        public UserMissionRepository(MissionRepository missionRepository)
        {
            this._missionRepository = missionRepository;
        }

        #endregion

        #region Repository

        public override UserMissionModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }

            var UserMisionEntry = GetEntry(id);
            if (UserMisionEntry == null)
            {
                return null;
            }

            return _CreateByEntry(UserMisionEntry);
        }

        public override List<UserMissionModel> CreateAll()
        {
            var UserMissionModels = GetAllEntries().Select(entry => _CreateByEntry(entry));
            return UserMissionModels.ToList();
        }

        private UserMissionModel _CreateByEntry(UserMissionDataEntry daoEntry)
        {
            // This constructor takes no master mission model, unlike the one used by
            // GetByMissionId.
            var model = new UserMissionModel(
                daoEntry.ID,
                daoEntry.MissionID,
                daoEntry.MissionStatus,
                daoEntry.CurrentNum,
                daoEntry.ResetsAt);
            return model;
        }

        public override void Store(UserMissionModel model, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var entry = GetEntryOrInsert(model.ID, true);
            entry.MissionID.Value = model.MissionID;
            entry.MissionStatus = model.MissionStatus;
            entry.CurrentNum.Value = model.CurrentNum;
            entry.ResetsAt.Value = model.ResetsAt;

            tx.Register(entry);
        }

        #endregion

        public static UserMissionRepository GetRepository(IDefaultMasterContext masterContext)
        {
            return new UserMissionRepository(MissionRepository.GetRepository(masterContext));
        }

        /// <summary>
        /// Builds an unsaved model only; the mission ID serves as both record ID and MissionID, the
        /// status starts at Unlocked and the count at 0.
        /// </summary>
        public UserMissionModel CreateNewRecord(uint missionId)
        {
            return new UserMissionModel(
                missionId,
                missionId,
                _missionRepository.GetByMissionId(missionId),
                MissionStatus.Unlocked,
                0,
                Mana.Library.DateTimeUtil.UnixDateTimeAsString());
        }

        public UserMissionModel GetByMissionId(uint missionID)
        {
            // Takes the first entry with this MissionID; returns null when the mission has no
            // record.
            var entry = GetFirstMatchedEntry((entry1) => { return (entry1.MissionID == missionID); });
            if (entry == null)
            {
                return null;
            }

            var missionModel = this._missionRepository.GetByMissionId(missionID);
            return new UserMissionModel(
                entry.ID,
                entry.MissionID,
                missionModel,
                entry.MissionStatus,
                entry.CurrentNum,
                entry.ResetsAt);
        }

        public IEnumerable<UserMissionModel> GetAll()
        {
            // Each entry is looked up again by its MissionID, so two entries sharing a MissionID
            // both yield the first one; the result is lazy and repeats every lookup each time it
            // is enumerated.
            return GetAllEntries().Select((entry) =>
            {
                return GetByMissionId(entry.MissionID);
            }).Where((entry) =>
            {
                return (entry != null);
            });
        }

        public void StoreByMissionID(uint missionID, UserMissionModel model, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            // Looks up by record ID, which equals the mission ID for records created through
            // CreateNewRecord or inserted below.
            UserMissionDataEntry entry = GetEntry(missionID);
            //Store時には、entryがNULLの場合からInsertする
            if (entry == null)
            {
                entry = new UserMissionDataEntry();
                entry.ID = missionID;
                InsertNewEntry(entry, false);
            }

            // The fields are copied from the model whether the entry was found or just inserted;
            // the model's own ID is not used.
            entry.MissionID.Value = model.MissionID;
            entry.MissionStatus = model.MissionStatus;
            entry.CurrentNum.Value = model.CurrentNum;
            entry.ResetsAt.Value = model.ResetsAt;
            tx.Register(entry);
        }
    }
}

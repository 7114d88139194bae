/*
 * Builds mission models by joining each MissionMaster entry with the MissionTextMaster entry of
 * the same ID and attaching the schedule named by the entry's ScheduleId. The constructor creates
 * one ScheduleRepository over the same master context, and every build shares it. CreateById is
 * the single path to a model: CreateAll and GetByMissionId both go through it, so every model gets
 * the same text fallback and schedule.
 */
using System.Collections.Generic;

using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using UnityEngine;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// ミッションのマスタリポジトリ. Every model it builds carries its schedule (SetSchedule), so
    /// MissionModel.IsOpen can be read straight away.
    /// </summary>
    public class MissionRepository : MasterDaoRepositoryBase<MissionMaster, MissionMasterEntry, MissionModel>
    {
        private IDefaultMasterContext _masterContext;
        private ScheduleRepository _scheduleRepository;

        public MissionRepository(IDefaultMasterContext masterContext)
        {
            this._masterContext = masterContext;
            this._scheduleRepository = ScheduleRepository.GetRepository(masterContext);
        }

        public static MissionRepository GetRepository(IDefaultMasterContext masterContext)
        {
            return new MissionRepository(masterContext);
        }

        /// <summary>
        /// IDから作成
        /// </summary>
        public override MissionModel CreateById(uint id)
        {
            if (id == 0) return null;

            // The mission entry is asserted non-null, while a missing text entry is allowed and
            // handled in _CreateByEntry.
            var entry = this._masterContext.MissionMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(entry, Mana.Model.Config.ErrorCode.IS_NULL, "MissionのID:" + id + "がnullです");

            var textEntry = this._masterContext.MissionTextMaster.GetEntry(id);

            return this._CreateByEntry(entry, textEntry);
        }

        /// <summary>
        /// 全ての要素を取得
        /// </summary>
        public override List<MissionModel> CreateAll()
        {
            var entries = this._masterContext.MissionMaster.GetAllEntries();
            var models = new List<MissionModel>();

            for (var i = 0; i < entries.Count; i++)
            {
                // Going through CreateById looks each entry up again by its ID, so text and
                // schedule are attached the same way; an entry with ID 0 would add null to the
                // list.
                models.Add(this.CreateById(entries[i].ID));
            }

            return models;
        }

        /// <summary>
        /// ミッションIDから取得する (the mission id is the master row id)
        /// </summary>
        public MissionModel GetByMissionId(uint missionId)
        {
            return this.CreateById(missionId);
        }

        /// <summary>
        /// Entryから作成
        /// </summary>
        private MissionModel _CreateByEntry(MissionMasterEntry daoEntry, MissionTextMasterEntry textDaoEntry)
        {
            // テキストのEntryが見つからない場合は IDを表示させる
            if (textDaoEntry == null)
            {
                // An empty entry is created so the model can still read Title and Description when
                // no text row exists.
                textDaoEntry = new MissionTextMasterEntry();

                if (Debug.isDebugBuild)
                {
                    // In debug builds, reflection writes a message naming the mission ID into
                    // every property except ID and IDAsString, so mission 42 shows
                    // "ID:42に対応するテキストマスタのIDがありません" as its title; release builds keep the new
                    // entry's defaults.
                    foreach (var p in textDaoEntry.GetType().GetProperties())
                    {
                        if (p.Name == "ID") continue;
                        if (p.Name == "IDAsString") continue;

                        p.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
                    }
                }
            }

            var model = new MissionModel(
                daoEntry.ID,
                daoEntry.MissionType,
                daoEntry.MissionConditionType,
                (int)daoEntry.ConditionNum,
                (string)daoEntry.ConditionArg1,
                (string)daoEntry.ConditionArg2,
                (string)daoEntry.ConditionArg3,
                (string)daoEntry.ConditionArg4,
                (string)daoEntry.ConditionArg5,
                daoEntry.RewardItemType,
                (string)daoEntry.RewardForeignKey,
                (int)daoEntry.RewardNum,
                daoEntry.ChildMissionIds,
                daoEntry.DisplayPriority,
                daoEntry.ScheduleId,
                daoEntry.DisplayOrder,
                textDaoEntry.Title,
                textDaoEntry.Description);

            // A schedule id of 0 or an unknown one gives ScheduleModel.AlwaysOpen.
            model.SetSchedule(this._scheduleRepository.GetByScheduleId(daoEntry.ScheduleId));
            return model;
        }
    }
}

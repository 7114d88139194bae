/*
 * Builds initial mission models from the InitMission master table held by the master context.
 * CreateById looks up one entry and CreateAll walks every entry, and both pass each entry through
 * _CreateByEntry, which copies its fields into an InitMissionModel with casts to uint, int and
 * string. The context is fixed at construction, and GetRepository only wraps the constructor.
 */
using System.Collections.Generic;

using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// 初期ミッションのマスタリポジトリ
    /// </summary>
    public class InitMissionRepository : MasterDaoRepositoryBase<InitMissionMaster, InitMissionMasterEntry, InitMissionModel>
    {
        private IDefaultMasterContext _masterContext;

        public InitMissionRepository(IDefaultMasterContext masterContext)
        {
            this._masterContext = masterContext;
        }

        public static InitMissionRepository GetRepository(IDefaultMasterContext masterContext)
        {
            return new InitMissionRepository(masterContext);
        }

        /// <summary>
        /// IDから作成
        /// </summary>
        public override InitMissionModel CreateById(uint id)
        {
            // ID 0 returns null before any lookup; any other ID is expected to exist, as the
            // assert below checks.
            if (id == 0) return null;

            var entry = this._masterContext.InitMissionMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(entry, Mana.Model.Config.ErrorCode.IS_NULL, "InitMissionのID:" + id + "がnullです");

            return this._CreateByEntry(entry);
        }

        /// <summary>
        /// 全ての要素を取得
        /// </summary>
        public override List<InitMissionModel> CreateAll()
        {
            var entries = this._masterContext.InitMissionMaster.GetAllEntries();
            var models = new List<InitMissionModel>();

            // Models keep the order in which GetAllEntries returns the entries.
            for (var i = 0; i < entries.Count; i++)
            {
                models.Add(this._CreateByEntry(entries[i]));
            }

            return models;
        }

        /// <summary>
        /// Entryから作成
        /// </summary>
        private InitMissionModel _CreateByEntry(InitMissionMasterEntry daoEntry)
        {
            // ResetsAt is handed over as the stored string, not parsed.
            return new InitMissionModel(
                daoEntry.ID,
                (uint)daoEntry.MissionID,
                daoEntry.MissionStatus,
                (int)daoEntry.CurrentNum,
                (string)daoEntry.ResetsAt);
        }
    }
}

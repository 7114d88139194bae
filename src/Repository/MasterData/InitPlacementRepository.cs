/*
 * Turns initial placement master rows into InitPlacementModel objects, either one by ID or all at
 * once. The base class supplies GetEntry and GetAllEntries, and both paths build their models
 * through one private mapper, so they always yield the same field layout.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// 初期配置のマスタリポジトリ
    /// </summary>
    public class InitPlacementRepository : MasterDaoRepositoryBase<InitPlacementMaster, InitPlacementMasterEntry, InitPlacementModel>
    {
        /// <summary>
        /// Reads entries through the base class helpers, so no master context is held here.
        /// </summary>
        public InitPlacementRepository()
        {
        }

        /// <summary>
        /// IDから作成
        /// </summary>
        public override InitPlacementModel CreateById(uint id)
        {
            // ID 0 returns null without a lookup, the same result that an ID with no entry gives.
            if (id == 0) return null;

            var entry = GetEntry(id);
            // A missing entry gives null; callers must check for null.
            if (entry == null) return null;

            return this._CreateByEntry(entry);
        }

        /// <summary>
        /// 全ての要素を取得
        /// </summary>
        public override List<InitPlacementModel> CreateAll()
        {
            // Select keeps the order that GetAllEntries yields, and every call builds new model
            // objects.
            return GetAllEntries().Select(entry => this._CreateByEntry(entry)).ToList();
        }

        /// <summary>
        /// Entryから作成
        /// </summary>
        private InitPlacementModel _CreateByEntry(InitPlacementMasterEntry daoEntry)
        {
            // The arguments are passed by position, so their order must match the
            // InitPlacementModel constructor. Swapping two arguments of the same type would still
            // compile but would put the values in the wrong fields.
            return new InitPlacementModel(
                daoEntry.ID,
                daoEntry.BattleType,
                daoEntry.BattleId,
                daoEntry.PlayerSide,
                daoEntry.FieldIndex,
                daoEntry.CardId,
                daoEntry.TerrainCardId,
                daoEntry.SkillId,
                daoEntry.HasSummonSick,
                daoEntry.Damage,
                daoEntry.AddAttack,
                daoEntry.AddLife,
                daoEntry.Status,
                daoEntry.SelfInitialMana,
                daoEntry.SelfInitialMaxMana,
                daoEntry.OpponentInitialMana,
                daoEntry.OpponentInitialMaxMana,
                daoEntry.SelfInitialHands,
                daoEntry.OpponentInitialHands);
        }
    }
}

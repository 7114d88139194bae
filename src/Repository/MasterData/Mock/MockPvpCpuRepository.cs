/*
 * Builds PvpCpuModel objects from master entries cached by the mock base class. CreateById copies
 * one entry's fields into a model, and CreateAll runs every entry from GetAllEntries through it.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockPvpCpuRepository : MockMasterDaoRepositoryBase<PvpCpuMaster, PvpCpuMasterEntry, PvpCpuModel>
    {
        /// <summary>
        /// Returns null for id 0 and for a null cache result.
        /// </summary>
        public override PvpCpuModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            PvpCpuMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            var model = new PvpCpuModel(entry.ID, entry.BattleType, entry.BattleId, entry.CpuName, entry.TitleId, entry.RankId, entry.Rate, entry.AILogicType, entry.AILogicId, entry.GuardianId, entry.CardIds, entry.IsValid);
            return model;
        }

        /// <summary>
        /// Keeps GetAllEntries order; an entry with ID 0 becomes a null element.
        /// </summary>
        public override List<PvpCpuModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

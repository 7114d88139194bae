/*
 * Turns PvP CPU opponent master rows into PvpCpuModel objects. CreateById, CreateAll and
 * CreateValidCpuList all build through the shared _CreateByEntry. CreateValidCpuList keeps only
 * valid rows of one battle type, and for event battles it also filters by battle ID.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using Mana.Model.Battle;

namespace Mana.Repository.MasterData
{
    public class PvpCpuRepository : MasterDaoRepositoryBase<PvpCpuMaster, PvpCpuMasterEntry, PvpCpuModel>
    {
        #region constructor

        public PvpCpuRepository()
        {
        }

        #endregion

        #region implementation

        public override PvpCpuModel CreateById(uint id)
        {
            // ID 0 returns null.
            if (id == 0) {
                return null;
            }

            // A missing row yields null.
            PvpCpuMasterEntry entry = this.GetEntry(id);
            if (entry == null) {
                return null;
            }
            
            return this._CreateByEntry(entry);
        }

        public override List<PvpCpuModel> CreateAll()
        {
            // Maps rows directly, so rows with ID 0 or IsValid false are included.
            return this.GetAllEntries()
                .Select(entry => _CreateByEntry(entry))
                .ToList();
        }

        #endregion

        #region private methods

        private PvpCpuModel _CreateByEntry(PvpCpuMasterEntry daoEntry)//PvpCpuRepository.cs::_CreateByEntry
        {
            var model = new PvpCpuModel(
                daoEntry.ID,
				daoEntry.BattleType,
				daoEntry.BattleId,
				daoEntry.CpuName,
				daoEntry.TitleId,
				daoEntry.RankId,
				daoEntry.Rate,
				daoEntry.AILogicType,
				daoEntry.AILogicId,
				daoEntry.GuardianId,
				daoEntry.CardIds,
				daoEntry.IsValid
            );
            return model;
        }

        #endregion

        /// <summary>
        /// Collects CPU opponents that are valid and match searchBattleType. searchBattleId only
        /// matters for EventBattle.
        /// </summary>
        public List<PvpCpuModel> CreateValidCpuList(Mana.Model.Battle.BattleType searchBattleType, uint searchBattleId = 0)
        {
            List<PvpCpuModel> cpuList = new List<PvpCpuModel>();

            // The first pass keeps rows with IsValid true and the same BattleType. The loop below
            // applies the event battle ID rule.
            IList<PvpCpuMasterEntry> matchEntries = this.GetAllMatchedEntry((PvpCpuMasterEntry entry) => {
                return entry.IsValid && entry.BattleType == searchBattleType;
            });
            foreach (PvpCpuMasterEntry cpuEntry in matchEntries)
            {
                // Rows with BattleId 0 match any event. With searchBattleId 5, rows with BattleId
                // 0 and 5 are kept and 7 is dropped. With the default 0, only BattleId 0 rows are
                // kept.
                if (searchBattleType == BattleType.EventBattle)
                {
                    // イベントバトルであり、瞑獣ＩＤが指定されているが、指定されたやつではない場合
                    if (cpuEntry.BattleId != 0 && cpuEntry.BattleId != searchBattleId)
                    {
                        continue;
                    }
                }

                cpuList.Add(_CreateByEntry(cpuEntry));
            }
    
            return cpuList;
        }

    }
}

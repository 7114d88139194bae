/*
 * Maps rows of the arena CPU deck master, reached through the inherited Master, to models carrying
 * a guardian ID, card IDs and a validity flag. CreateById returns null for ID 0 or a missing row.
 * CreateAll converts every row, invalid ones included, while CreateValidCpuDeckList keeps only
 * rows whose IsValid is set.
 */
namespace Mana.Repository.MasterData {
    using System.Linq;
    using BattleSkill = Mana.Model.Battle.Skill.BattleSkill;
    using System.Collections.Generic;
    using Mana.Dao.MasterData;
    using Mana.MasterContext;
    using Mana.Model.MasterData;

    public class ArenaCpuDeckRepository : MasterDaoRepositoryBase<ArenaCpuDeckMaster, ArenaCpuDeckMasterEntry, ArenaCpuDeckModel> {
        
        public override ArenaCpuDeckModel CreateById(uint id) {
            if (id == 0) return null;
            
            var entry = GetEntry(id);
            if (entry == null) return null;

            return _CreateByEntry(entry);
        }

        public override List<ArenaCpuDeckModel> CreateAll() {
        
            return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
        }
        
        private ArenaCpuDeckModel _CreateByEntry(ArenaCpuDeckMasterEntry daoEntry) {
                var model = new ArenaCpuDeckModel(
                daoEntry.ID,
                daoEntry.GuardianId,
                daoEntry.CardIds,
                daoEntry.IsValid
            );
            return model;
        }
        
        /// <summary>
        /// Cpuのデッキ有効フラグが立っているものだけCreateを実行
        /// </summary>
        /// <returns></returns>
        public List<ArenaCpuDeckModel> CreateValidCpuDeckList() {
            
            var resultList = new List<ArenaCpuDeckModel>();
            
            // The filter runs on raw entries, so invalid rows are never converted into models.
            var daoEntrys = GetAllMatchedEntry(entry => entry.IsValid);
            
            daoEntrys.ToList().ForEach(entry => resultList.Add(_CreateByEntry(entry)));
            
            return resultList;
        }
    }
}

/*
 * Converts arena pick card weight rows into models of an ID and a uint weight. CreateById returns
 * null for ID 0 or a missing row, and CreateAll converts every row through the inherited Master.
 */
namespace Mana.Repository.MasterData {
    using System.Collections.Generic;
    using System.Linq;
    using Mana.Dao.MasterData;
    using Mana.MasterContext;
    using Mana.Model.MasterData;

    public class ArenaPickCardWeightRepository : MasterDaoRepositoryBase<ArenaPickCardWeightMaster, ArenaPickCardWeightMasterEntry, ArenaPickCardWeightModel> {

        public override ArenaPickCardWeightModel CreateById(uint id) {
            if (id == 0) return null;
            
            var entry = GetEntry(id);
            if (entry == null) return null;

            return _CreateByEntry(entry);
        }

        public override List<ArenaPickCardWeightModel> CreateAll() {
            return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
        }

        private ArenaPickCardWeightModel _CreateByEntry(ArenaPickCardWeightMasterEntry daoEntry) {
                
            // Only the ID and the weight are taken from the entry.
            var model = new ArenaPickCardWeightModel(
                daoEntry.ID,
                (uint)daoEntry.Weight
            );
            return model;
        }
    }
}

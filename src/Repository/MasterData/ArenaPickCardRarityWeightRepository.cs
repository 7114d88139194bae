/*
 * Converts arena pick rarity weight rows into models that hold a pick count and five rarity
 * weights, cast to int and uint for the model. CreateById returns null for ID 0 or a missing row,
 * and CreateAll converts every row.
 */
namespace Mana.Repository.MasterData {
    using System.Collections.Generic;
    using System.Linq;
    using Mana.Dao.MasterData;
    using Mana.MasterContext;
    using Mana.Model.MasterData;

    public class ArenaPickCardRarityWeightRepository : MasterDaoRepositoryBase<ArenaPickCardRarityWeightMaster, ArenaPickCardRarityWeightMasterEntry, ArenaPickCardRarityWeightModel> {

        public override ArenaPickCardRarityWeightModel CreateById(uint id) {
            if (id == 0) return null;
            
            var entry = GetEntry(id);
            if (entry == null) return null;

            return _CreateByEntry(entry);
        }

        public override List<ArenaPickCardRarityWeightModel> CreateAll() {
            return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
        }

        private ArenaPickCardRarityWeightModel _CreateByEntry(ArenaPickCardRarityWeightMasterEntry daoEntry) {
                
            // The five weights are passed in column order Rarity1 to Rarity5; the pick count goes
            // in as int, each weight as uint.
            var model = new ArenaPickCardRarityWeightModel(
                daoEntry.ID,
                (int)daoEntry.PickCount,
                (uint)daoEntry.Rarity1,
                (uint)daoEntry.Rarity2,
                (uint)daoEntry.Rarity3,
                (uint)daoEntry.Rarity4,
                (uint)daoEntry.Rarity5
            );
            return model;
        }
    }
}

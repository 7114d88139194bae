/*
 * Converts rows of the arena various master into models holding a type and five string values.
 * CreateById and CreateAll follow the same pattern as the other arena repositories, and
 * CreateByType selects the rows of one ArenaVariousType.
 */
namespace Mana.Repository.MasterData {
    using System.Collections.Generic;
    using System.Linq;
    using Mana.Dao.MasterData;
    using Mana.MasterContext;
    using Mana.Model.Arena;
    using Mana.Model.MasterData;

    public class ArenaVariousRepository : MasterDaoRepositoryBase<ArenaVariousMaster, ArenaVariousMasterEntry, ArenaVariousModel> {

        public override ArenaVariousModel CreateById(uint id) {
            if (id == 0) return null;
            
            var entry = GetEntry(id);
            if (entry == null) return null;

            return _CreateByEntry(entry);
        }

        public override List<ArenaVariousModel> CreateAll() {
            return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
        }

        private ArenaVariousModel _CreateByEntry(ArenaVariousMasterEntry daoEntry) {
                
            var model = new ArenaVariousModel(
                daoEntry.ID,
                daoEntry.Type,
                (string)daoEntry.Value1,
                (string)daoEntry.Value2,
                (string)daoEntry.Value3,
                (string)daoEntry.Value4,
                (string)daoEntry.Value5
            );
            return model;
        }
        
        public List<ArenaVariousModel> CreateByType(ArenaVariousType type) {
            
            var daoEntrys = GetAllMatchedEntry(instance => (instance.Type == type));

            // Each matched entry is looked up again through CreateById, so an entry with ID 0
            // becomes a null element in the result.
            return daoEntrys.ToList().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}

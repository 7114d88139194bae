/*
 * Converts arena reward rows into models holding a win count, a weight and six reward slots, each
 * slot a type, an ID and an amount. CreateById returns null for ID 0 or a missing row, and
 * CreateAll converts every row of the master.
 */
namespace Mana.Repository.MasterData {
    using System.Collections.Generic;
    using System.Linq;
    using Mana.Dao.MasterData;
    using Mana.MasterContext;
    using Mana.Model.MasterData;
    
    public class ArenaRewardRepository : MasterDaoRepositoryBase<ArenaRewardMaster, ArenaRewardMasterEntry, ArenaRewardModel> {

        public override ArenaRewardModel CreateById(uint id) {
            if (id == 0) return null;
            
            var entry = GetEntry(id);
            if (entry == null) return null;

            return _CreateByEntry(entry);
        }

        public override List<ArenaRewardModel> CreateAll() {
            return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
        }

        private ArenaRewardModel _CreateByEntry(ArenaRewardMasterEntry daoEntry) {
                
            // Slots are passed as type, ID, amount triples in order 1 to 6; IDs are cast to uint
            // and amounts to int.
            var model = new ArenaRewardModel(
                daoEntry.ID,
                (int)daoEntry.WinCount,
                (uint)daoEntry.Weight,
                daoEntry.RewardType1,
                (uint)daoEntry.RewardId1,
                (int)daoEntry.RewardNum1,
                daoEntry.RewardType2,
                (uint)daoEntry.RewardId2,
                (int)daoEntry.RewardNum2,
                daoEntry.RewardType3,
                (uint)daoEntry.RewardId3,
                (int)daoEntry.RewardNum3,
                daoEntry.RewardType4,
                (uint)daoEntry.RewardId4,
                (int)daoEntry.RewardNum4,
                daoEntry.RewardType5,
                (uint)daoEntry.RewardId5,
                (int)daoEntry.RewardNum5,
                daoEntry.RewardType6,
                (uint)daoEntry.RewardId6,
                (int)daoEntry.RewardNum6
            );
            return model;
        }
    }
}

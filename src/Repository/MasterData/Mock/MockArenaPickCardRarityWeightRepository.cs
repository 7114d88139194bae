/*
 * Builds arena pick rarity-weight models from the base class's cached rows. CreateById copies one
 * row's ID, pick count and five rarity values into a new model, and CreateAll repeats that for
 * each entry GetAllEntries returns.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockArenaPickCardRarityWeightRepository : MockMasterDaoRepositoryBase<Dao.MasterData.ArenaPickCardRarityWeightMaster, Dao.MasterData.ArenaPickCardRarityWeightMasterEntry, Model.MasterData.ArenaPickCardRarityWeightModel>
    {
        public override Model.MasterData.ArenaPickCardRarityWeightModel CreateById(uint id)
        {
            // ID 0 is treated as no row and yields null without reading the cache.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            return new Model.MasterData.ArenaPickCardRarityWeightModel(dao.ID, dao.PickCount, dao.Rarity1, dao.Rarity2, dao.Rarity3, dao.Rarity4, dao.Rarity5);
        }

        public override List<Model.MasterData.ArenaPickCardRarityWeightModel> CreateAll()
        {
            // Each entry goes back through CreateById by its own ID, so the list holds one fresh
            // model per entry, in the order GetAllEntries yields them.
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

/*
 * Builds MultiplayServerModel objects from master entries held by the mock base class. CreateById
 * turns one cached entry into a model, and CreateAll feeds every entry from GetAllEntries through
 * CreateById.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockMultiplayServerRepository : MockMasterDaoRepositoryBase<MultiplayServerMaster, MultiplayServerMasterEntry, MultiplayServerModel>
    {
        /// <summary>
        /// Id 0 stands for "no row" and returns null without reading the cache. A null from the
        /// cache also returns null.
        /// </summary>
        public override MultiplayServerModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            MultiplayServerMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            var model = new MultiplayServerModel(entry.ID, (string)entry.SakashoGameId, (string)entry.MultiplayServerAppId);
            return model;
        }

        /// <summary>
        /// The list keeps GetAllEntries order with one element per entry, so an entry whose ID is 0
        /// appears as a null element.
        /// </summary>
        public override List<MultiplayServerModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

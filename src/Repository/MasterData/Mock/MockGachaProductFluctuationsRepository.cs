/*
 * A mock repository that builds the same models from the cached entry collection instead of the
 * base lookup. CreateById indexes the cache by id and copies the entry's fields. CreateAll
 * resolves each entry again through CreateById, so an entry whose ID is 0 shows up as null in the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockGachaProductFluctuationsRepository :
        MockMasterDaoRepositoryBase<GachaProductFluctuationsMaster, GachaProductFluctuationsMasterEntry, GachaProductFluctuationsModel>
    {
        
        public MockGachaProductFluctuationsRepository()
        {
        }

        public override GachaProductFluctuationsModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }

            // The entry is read by indexer, and the null check below covers a stored null value.
            GachaProductFluctuationsMasterEntry daoEntry = _cachedDaoEntry[id];

            if (daoEntry == null)
            {
                return null;
            }

            GachaProductFluctuationsModel model =
                new GachaProductFluctuationsModel(
                    daoEntry.ID,
                    daoEntry.GachaType,
                    daoEntry.CurrencyType,
                    daoEntry.PurchaseTimes,
                    daoEntry.ProductLabel,
                    daoEntry.IsRepeat
                );

            return model;
        }

        public override List<GachaProductFluctuationsModel> CreateAll()
        {
            // Each entry is looked up again by ID rather than mapped directly, so it passes
            // through CreateById's id-0 and null checks.
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}

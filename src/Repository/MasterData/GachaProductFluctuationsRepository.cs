/*
 * Builds GachaProductFluctuationsModel objects from master-data entries through the base
 * repository's lookups. CreateById returns null for id 0 or when there is no entry. CreateAll maps
 * every entry through the same field copy, so both paths produce identical models.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
    public class GachaProductFluctuationsRepository :
        MasterDaoRepositoryBase<GachaProductFluctuationsMaster, GachaProductFluctuationsMasterEntry, GachaProductFluctuationsModel>
    {
        
        public GachaProductFluctuationsRepository()
        {
        }

        public override GachaProductFluctuationsModel CreateById(uint id)
        {
            // Id 0 is rejected before any lookup is made.
            if (id == 0)
            {
                return null;
            }

            GachaProductFluctuationsMasterEntry entry = GetEntry(id);

            if (entry == null)
            {
                return null;
            }

            return _CreateByEntry(entry);
        }

        public override List<GachaProductFluctuationsModel> CreateAll()
        {
            // Unlike CreateById, this applies no id-0 or null check; it maps whatever
            // GetAllEntries returns.
            return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
        }

        /// <summary>
        /// Copies the entry field by field, so the model stays the same if the entry changes later.
        /// </summary>
        private GachaProductFluctuationsModel _CreateByEntry(GachaProductFluctuationsMasterEntry daoEntry)
        {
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
    }
}

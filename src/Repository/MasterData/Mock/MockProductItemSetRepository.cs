/*
 * Builds ProductItemSetModel objects by joining each master entry with the text entry that has the
 * same id. PutFixtures must run before CreateById, because it loads the base fixtures and then the
 * matching text table. CreateAll maps every entry from GetAllEntries through CreateById.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockProductItemSetRepository : MockMasterDaoRepositoryBase<ProductItemSetMaster, ProductItemSetMasterEntry, ProductItemSetModel>
    {
        /// <summary>
        /// Text rows keyed by the master id. They are handed to _LoadText in PutFixtures and read
        /// by CreateById.
        /// </summary>
        private Dictionary<uint, ProductItemSetTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, ProductItemSetTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // The text table name is derived from the master name, e.g. "ProductItemSetMaster"
            // becomes "ProductItemSetTextMaster". Replace swaps every "Master" in the name, not
            // just the last one.
            _LoadText<ProductItemSetTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override ProductItemSetModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            ProductItemSetMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            // This is a Dictionary indexer, so a master id with no text row throws
            // KeyNotFoundException here instead of returning null.
            ProductItemSetTextMasterEntry textEntry = _cachedTextDaoEntry[id];
            var model = new ProductItemSetModel(entry.ID, entry.LabelId, entry.DispOrder, entry.AmountInSet, entry.ImageId, entry.IsPurchasable, entry.IsFirstTimeOnly, textEntry.Name);
            return model;
        }

        public override List<ProductItemSetModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

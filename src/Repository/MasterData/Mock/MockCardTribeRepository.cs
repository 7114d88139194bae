using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds card tribe models from just an ID and a name. The name comes from a separate text
    /// cache that PutFixtures fills after the base rows. CreateById joins the two caches on the ID.
    /// </summary>
    public class MockCardTribeRepository : MockMasterDaoRepositoryBase<Dao.MasterData.CardTribeMaster, Dao.MasterData.CardTribeMasterEntry, Model.MasterData.CardTribeModel>
    {
        /// <summary>
        /// Text rows for tribes, keyed by tribe ID, the only source of the tribe name.
        /// </summary>
        Dictionary<uint, Dao.MasterData.CardTribeTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, Dao.MasterData.CardTribeTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // The text table name is derived, so "CardTribeMaster" becomes "CardTribeTextMaster".
            _LoadText<Dao.MasterData.CardTribeTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override Model.MasterData.CardTribeModel CreateById(uint id)
        {
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            // Every tribe ID with a base row needs a text row too; otherwise this Dictionary
            // lookup throws KeyNotFoundException.
            var daoText = _cachedTextDaoEntry[id];

            return new Model.MasterData.CardTribeModel(dao.ID, daoText.Name);
        }

        public override List<Model.MasterData.CardTribeModel> CreateAll()
        {
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds deck recipe label models from an ID and a name. The name comes from a text cache that
    /// PutFixtures loads after the base label rows. CreateById joins the two caches on the same ID,
    /// so PutFixtures must come first.
    /// </summary>
    public class MockDeckRecipeLabelRepository : MockMasterDaoRepositoryBase<Dao.MasterData.DeckRecipeLabelMaster, Dao.MasterData.DeckRecipeLabelMasterEntry, Model.MasterData.DeckRecipeLabelModel>
    {
        /// <summary>
        /// Label names keyed by label ID, filled from the derived text table.
        /// </summary>
        Dictionary<uint, Dao.MasterData.DeckRecipeLabelTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, Dao.MasterData.DeckRecipeLabelTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // For example, "DeckRecipeLabelMaster" becomes "DeckRecipeLabelTextMaster".
            _LoadText<Dao.MasterData.DeckRecipeLabelTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override Model.MasterData.DeckRecipeLabelModel CreateById(uint id)
        {
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            // If a label ID has a base row but no text row, this Dictionary indexer throws
            // KeyNotFoundException instead of returning null.
            var daoText = _cachedTextDaoEntry[id];

            return new Model.MasterData.DeckRecipeLabelModel(dao.ID, daoText.Name);
        }

        public override List<Model.MasterData.DeckRecipeLabelModel> CreateAll()
        {
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

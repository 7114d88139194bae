using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds deck recipe models by joining cached recipe rows with a text cache keyed by the same
    /// ID. The recipe rows give card status IDs, alliance, guardian, featured card, three label
    /// IDs, user type and an open and close time. The text rows give the name, title, description
    /// and URL.
    /// </summary>
    public class MockDeckRecipeRepository : MockMasterDaoRepositoryBase<Dao.MasterData.DeckRecipeMaster, Dao.MasterData.DeckRecipeMasterEntry, Model.MasterData.DeckRecipeModel>
    {
        /// <summary>
        /// Recipe text rows keyed by recipe ID, loaded in PutFixtures right after the base rows.
        /// </summary>
        Dictionary<uint, Dao.MasterData.DeckRecipeTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, Dao.MasterData.DeckRecipeTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // For example, "DeckRecipeMaster" becomes "DeckRecipeTextMaster".
            _LoadText<Dao.MasterData.DeckRecipeTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override Model.MasterData.DeckRecipeModel CreateById(uint id)
        {
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            // Every recipe ID with a base row needs a text row, since a missing key makes this
            // Dictionary lookup throw KeyNotFoundException.
            var daoText = _cachedTextDaoEntry[id];

            return new Model.MasterData.DeckRecipeModel(dao.ID, dao.CardStatusIds, dao.AllianceId, dao.GuardianId, dao.FeaturedCardId, dao.LabelId1, dao.LabelId2, dao.LabelId3, dao.UserType, dao.OpenedAt, dao.ClosedAt, daoText.Name, daoText.Title, daoText.Description, daoText.Url);
        }

        public override List<Model.MasterData.DeckRecipeModel> CreateAll()
        {
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

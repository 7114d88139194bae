/*
 * Builds SkillKeywordModel objects by joining a master entry's key with the name and description
 * from the same-id text entry. PutFixtures loads the base fixtures and then the text table, so it
 * must run before CreateById. CreateAll maps every entry from GetAllEntries through CreateById.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockSkillKeywordRepository : MockMasterDaoRepositoryBase<SkillKeywordMaster, SkillKeywordMasterEntry, SkillKeywordModel>
    {
        /// <summary>
        /// Keyword text rows keyed by master id, filled through _LoadText in PutFixtures.
        /// </summary>
        private Dictionary<uint, SkillKeywordTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, SkillKeywordTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // For example, "SkillKeywordMaster" becomes "SkillKeywordTextMaster".
            _LoadText<SkillKeywordTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override SkillKeywordModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            // Id 0 and a null cache result both return null.
            SkillKeywordMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            // A missing text row for an existing master id throws KeyNotFoundException here.
            SkillKeywordTextMasterEntry textEntry = _cachedTextDaoEntry[id];
            var model = new SkillKeywordModel(entry.ID, entry.Key, textEntry.Name, textEntry.Description);
            return model;
        }

        public override List<SkillKeywordModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

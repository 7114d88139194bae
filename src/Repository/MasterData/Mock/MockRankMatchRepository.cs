/*
 * Builds RankMatchModel objects from a master entry plus the text entry with the same id.
 * PutFixtures loads the base fixtures first, then the derived text table. CreateById reads both
 * caches, so fixtures must be put before any model is created. CreateAll maps every entry from
 * GetAllEntries through CreateById.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockRankMatchRepository : MockMasterDaoRepositoryBase<RankMatchMaster, RankMatchMasterEntry, RankMatchModel>
    {
        /// <summary>
        /// Text rows (name, description, rule) keyed by master id. They are filled via _LoadText in
        /// PutFixtures.
        /// </summary>
        private Dictionary<uint, RankMatchTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, RankMatchTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // For example, "RankMatchMaster" becomes "RankMatchTextMaster".
            _LoadText<RankMatchTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override RankMatchModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            // Id 0 and a null cache result both return null before the text lookup is reached.
            RankMatchMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            // A missing text row for an existing master id throws KeyNotFoundException from the
            // Dictionary indexer.
            RankMatchTextMasterEntry textEntry = _cachedTextDaoEntry[id];
            var model = new RankMatchModel(entry.ID, entry.UniqueKey, entry.StartTime, entry.EndTime, textEntry.Name, textEntry.Description, textEntry.Rule);
            return model;
        }

        public override List<RankMatchModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

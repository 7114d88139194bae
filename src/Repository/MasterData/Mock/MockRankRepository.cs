/*
 * Builds RankModel objects by pairing each master entry with its text entry of the same id, which
 * supplies the rank name. PutFixtures loads the base fixtures and then the text table. CreateById
 * depends on both caches, and CreateAll maps every entry from GetAllEntries through CreateById.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockRankRepository : MockMasterDaoRepositoryBase<RankMaster, RankMasterEntry, RankModel>
    {
        /// <summary>
        /// Rank text rows keyed by master id, handed to _LoadText in PutFixtures.
        /// </summary>
        private Dictionary<uint, RankTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, RankTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // For example, "RankMaster" becomes "RankTextMaster".
            _LoadText<RankTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override RankModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            // Id 0 and a null cache result both return null before the text cache is read.
            RankMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            // Dictionary indexer: a master id with no text row throws KeyNotFoundException.
            RankTextMasterEntry textEntry = _cachedTextDaoEntry[id];
            var model = new RankModel(entry.ID, entry.StarBaseNum, entry.NextRankId, entry.PreviousRankId, entry.NextInitRankId, entry.NextInitStarNum, textEntry.RankName);
            return model;
        }

        public override List<RankModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds card models by joining the base class's card rows with a text cache keyed by the same
    /// ID. PutFixtures loads both caches, base first, and must run before CreateById. The text rows
    /// supply the artist name and flavor text.
    /// </summary>
    public class MockCardRepository : MockMasterDaoRepositoryBase<Dao.MasterData.CardMaster, Dao.MasterData.CardMasterEntry, Model.MasterData.CardModel>
    {
        /// <summary>
        /// Text rows for cards, keyed by card ID and filled only in PutFixtures.
        /// </summary>
        Dictionary<uint, Dao.MasterData.CardTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, Dao.MasterData.CardTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // The text table name is derived, so "CardMaster" becomes "CardTextMaster".
            _LoadText<Dao.MasterData.CardTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override Model.MasterData.CardModel CreateById(uint id)
        {
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            // A missing text row makes this Dictionary indexer throw KeyNotFoundException, so
            // every card ID needs a matching text entry.
            var daoText = _cachedTextDaoEntry[id];

            return new Model.MasterData.CardModel(dao.ID, dao.CardStatusId, dao.IsGolden, dao.DustNumForBuy, dao.DustNumForSell, dao.ImageId, dao.SummonAnimationId, dao.FlavorTextVoiceId, dao.ExpansionId, dao.SerialId, dao.ReleaseDate, dao.AttackVoiceName, dao.SummonVoiceName, dao.DeathVoiceName, daoText.ArtistName, daoText.FlavorText);
        }

        public override List<Model.MasterData.CardModel> CreateAll()
        {
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

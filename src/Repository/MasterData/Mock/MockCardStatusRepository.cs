using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds card status models by joining the base class's status rows with a text cache that
    /// supplies the name. PutFixtures fills both caches, base rows first, and CreateById reads the
    /// two by the same ID. CreateAll repeats that for each entry.
    /// </summary>
    public class MockCardStatusRepository : MockMasterDaoRepositoryBase<Dao.MasterData.CardStatusMaster, Dao.MasterData.CardStatusMasterEntry, Model.MasterData.CardStatusModel>
    {
        /// <summary>
        /// Name rows keyed by card status ID, loaded alongside the base rows in PutFixtures.
        /// </summary>
        Dictionary<uint, Dao.MasterData.CardStatusTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, Dao.MasterData.CardStatusTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // For example, "CardStatusMaster" turns into "CardStatusTextMaster" here.
            _LoadText<Dao.MasterData.CardStatusTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override Model.MasterData.CardStatusModel CreateById(uint id)
        {
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            // Dictionary indexing throws KeyNotFoundException if the status row exists but its
            // text row does not.
            var daoText = _cachedTextDaoEntry[id];

            return new Model.MasterData.CardStatusModel(dao.ID, dao.AllianceId, dao.Rarity, dao.IsUserUnusable, dao.IsUnsearchable, dao.MaxNumInDeck, dao.Power, dao.Toughness, dao.Cost, dao.Element, dao.CardType, dao.ValidDeckGuardianId, dao.TribeId, dao.SkillId1, dao.SkillId2, dao.SkillId3, dao.IsBanned, daoText.Name);
        }

        public override List<Model.MasterData.CardStatusModel> CreateAll()
        {
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

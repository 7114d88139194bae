/*
 * Builds ScenarioAnimationModel objects from a master entry and its same-id text entry. The master
 * row gives frame, prefab, command and audio fields; the text row gives the three event values.
 * PutFixtures loads both tables, base first, and must precede CreateById. CreateAll maps every
 * entry from GetAllEntries through CreateById.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockScenarioAnimationRepository : MockMasterDaoRepositoryBase<ScenarioAnimationMaster, ScenarioAnimationMasterEntry, ScenarioAnimationModel>
    {
        /// <summary>
        /// Holds the event value text rows keyed by master id. It is passed to _LoadText in
        /// PutFixtures.
        /// </summary>
        private Dictionary<uint, ScenarioAnimationTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, ScenarioAnimationTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // For example, "ScenarioAnimationMaster" becomes "ScenarioAnimationTextMaster".
            _LoadText<ScenarioAnimationTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override ScenarioAnimationModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            // Returns null for id 0 or a null cache result, so the text lookup is skipped in those
            // cases.
            ScenarioAnimationMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            // A master id without a text row throws KeyNotFoundException from this Dictionary
            // indexer.
            ScenarioAnimationTextMasterEntry textEntry = _cachedTextDaoEntry[id];
            var model = new ScenarioAnimationModel(entry.ID, entry.AnimationId, entry.GroupId, entry.StartFrameNum, entry.EventType, entry.PrefabName, entry.AnimationName, entry.CommandType, entry.VoiceFile, entry.SoundFile, textEntry.EventValue1, textEntry.EventValue2, textEntry.EventValue3);
            return model;
        }

        public override List<ScenarioAnimationModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

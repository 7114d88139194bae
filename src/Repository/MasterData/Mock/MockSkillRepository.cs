/*
 * Builds SkillModel objects from a master entry, holding up to three skill effect slots, plus the
 * description from the same-id text entry. PutFixtures loads both tables before any model is
 * built. A second, static cache of finished models sits on top. CreateByIdWithCache builds and
 * stores models on first request, SetCache overwrites entries by model ID, and ClearCache discards
 * them all. That cache is shared by every instance and is not touched by PutFixtures, so models
 * built from earlier fixtures persist until ClearCache runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockSkillRepository : MockMasterDaoRepositoryBase<SkillMaster, SkillMasterEntry, SkillModel>
    {
        /// <summary>
        /// Skill description text rows keyed by master id, handed to _LoadText in PutFixtures.
        /// </summary>
        private Dictionary<uint, SkillTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, SkillTextMasterEntry>();
        /// <summary>
        /// Static, so every MockSkillRepository instance reads and writes the same model cache.
        /// </summary>
        private static Dictionary<uint, SkillModel> _skillModelCachedMap = new Dictionary<uint, SkillModel>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // For example, "SkillMaster" becomes "SkillTextMaster".
            _LoadText<SkillTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override SkillModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            // Id 0 and a null cache result both return null before the text cache is read.
            SkillMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            // Dictionary indexer: a master id with no text row throws KeyNotFoundException.
            SkillTextMasterEntry textEntry = _cachedTextDaoEntry[id];
            // Each of the three effect slots passes type, animation ids, six int-cast args A to F,
            // target type and continuous type in that order, followed by the description.
            var model = new SkillModel(entry.ID, entry.TimingType, (string)entry.TimingArgs, entry.ConditionType, (string)entry.ConditionArgs, entry.AuraAnimationID, entry.SkillType1, entry.SkillType1AnimationID, entry.SkillType1StatusAnimationID, entry.SkillType1PreActivatePassiveAbilityAnimationID, (int)entry.SkillArg1A, (int)entry.SkillArg1B, (int)entry.SkillArg1C, (int)entry.SkillArg1D, (int)entry.SkillArg1E, (int)entry.SkillArg1F, entry.TargetType1, entry.ContinuousType1, entry.SkillType2, entry.SkillType2AnimationID, entry.SkillType2StatusAnimationID, entry.SkillType2PreActivatePassiveAbilityAnimationID, (int)entry.SkillArg2A, (int)entry.SkillArg2B, (int)entry.SkillArg2C, (int)entry.SkillArg2D, (int)entry.SkillArg2E, (int)entry.SkillArg2F, entry.TargetType2, entry.ContinuousType2, entry.SkillType3, entry.SkillType3AnimationID, entry.SkillType3StatusAnimationID, entry.SkillType3PreActivatePassiveAbilityAnimationID, (int)entry.SkillArg3A, (int)entry.SkillArg3B, (int)entry.SkillArg3C, (int)entry.SkillArg3D, (int)entry.SkillArg3E, (int)entry.SkillArg3F, entry.TargetType3, entry.ContinuousType3, textEntry.Description);
            return model;
        }

        public override List<SkillModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }

        /// <summary>
        /// A null result is cached as well. For example, the first call with id 0 stores null under
        /// key 0, and later calls return that null without calling CreateById.
        /// </summary>
        public SkillModel CreateByIdWithCache(uint id)
        {
            if (!_skillModelCachedMap.ContainsKey(id))
            {
                _skillModelCachedMap[id] = CreateById(id);
            }
            return _skillModelCachedMap[id];
        }

        /// <summary>
        /// Replaces or adds the cached model under skillModel.ID, so later CreateByIdWithCache
        /// calls return it instead of building from fixtures. skillModel must not be null.
        /// </summary>
        public void SetCache(SkillModel skillModel)
        {
            var id = skillModel.ID;
            _skillModelCachedMap[id] = skillModel;
        }

        /// <summary>
        /// Assigns a fresh dictionary rather than clearing the old one, which empties the cache for
        /// every instance.
        /// </summary>
        public static void ClearCache()
        {
            _skillModelCachedMap = new Dictionary<uint, SkillModel>();
        }
    }
}

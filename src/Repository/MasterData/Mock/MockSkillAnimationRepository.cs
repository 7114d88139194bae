/*
 * Builds SkillAnimationModel objects from cached master entries. Each model holds the trigger,
 * launch, shot, hit, return and cut-in values with their position types. CreateById converts one
 * id, and CreateAll feeds every entry from GetAllEntries through it.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockSkillAnimationRepository : MockMasterDaoRepositoryBase<SkillAnimationMaster, SkillAnimationMasterEntry, SkillAnimationModel>
    {
        /// <summary>
        /// Returns null for id 0 and when the cache yields null.
        /// </summary>
        public override SkillAnimationModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            SkillAnimationMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            var model = new SkillAnimationModel(entry.ID, entry.Trigger, entry.Launch, entry.Shot, entry.Hit, entry.ReturnShot, entry.ReturnHit, entry.CutIn, entry.TriggerPositionType, entry.CutInPositionType, entry.LaunchPositionType, entry.ShotPositionType, entry.HitPositionType, entry.HitTiming, entry.ShotType, entry.ReverseShot, entry.ReverseHit);
            return model;
        }

        /// <summary>
        /// Keeps GetAllEntries order; an entry with ID 0 becomes a null element.
        /// </summary>
        public override List<SkillAnimationModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

/*
 * Builds StatusAnimationModel objects holding start, loop and end values from master entries
 * cached by the mock base class. CreateAll runs every entry from GetAllEntries through CreateById.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockStatusAnimationRepository : MockMasterDaoRepositoryBase<StatusAnimationMaster, StatusAnimationMasterEntry, StatusAnimationModel>
    {
        /// <summary>
        /// Id 0 and a null cache result both return null.
        /// </summary>
        public override StatusAnimationModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            StatusAnimationMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            var model = new StatusAnimationModel(entry.ID, entry.Start, entry.Loop, entry.End);
            return model;
        }

        /// <summary>
        /// One element per entry in GetAllEntries order; an entry with ID 0 becomes null.
        /// </summary>
        public override List<StatusAnimationModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

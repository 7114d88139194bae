/*
 * Builds ScheduleModel objects, covering open/close times and repeat settings, from master entries
 * cached by the mock base class. CreateAll runs every entry from GetAllEntries through CreateById.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockScheduleRepository : MockMasterDaoRepositoryBase<ScheduleMaster, ScheduleMasterEntry, ScheduleModel>
    {
        /// <summary>
        /// Id 0 and a null cache result both return null.
        /// </summary>
        public override ScheduleModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            ScheduleMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            var model = new ScheduleModel(entry.ID, entry.Title, entry.OpenedAt, entry.ClosedAt, entry.RepeatKind, entry.RepeatWeekly, entry.RepeatDailyOpenAt, entry.RepeatDailyCloseAt);
            return model;
        }

        /// <summary>
        /// One element per entry in GetAllEntries order; an entry with ID 0 becomes null.
        /// </summary>
        public override List<ScheduleModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

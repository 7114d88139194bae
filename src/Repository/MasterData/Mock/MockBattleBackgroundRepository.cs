using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds battle background models from cached rows: background ID, BGM name and a
    /// random-availability flag. CreateAll maps every entry through CreateById.
    /// </summary>
    public class MockBattleBackgroundRepository : MockMasterDaoRepositoryBase<Dao.MasterData.BattleBackgroundMaster, Dao.MasterData.BattleBackgroundMasterEntry, Model.MasterData.BattleBackgroundModel>
    {
        public override Model.MasterData.BattleBackgroundModel CreateById(uint id)
        {
            // ID 0 means no row, so null comes back without a cache read.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            return new Model.MasterData.BattleBackgroundModel(dao.ID, dao.BackgroundId, dao.BgmName, dao.IsRandomAvailable);
        }

        public override List<Model.MasterData.BattleBackgroundModel> CreateAll()
        {
            // Each entry is rebuilt by its ID, so an ID-0 entry shows up as null in the list.
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

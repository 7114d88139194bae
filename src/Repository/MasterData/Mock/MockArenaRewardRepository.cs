/*
 * Builds arena reward models from cached rows. Each row carries a win count, a weight and six
 * reward slots, and each slot is a type, an ID and a count. CreateById copies one row; CreateAll
 * does it for every entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockArenaRewardRepository : MockMasterDaoRepositoryBase<Dao.MasterData.ArenaRewardMaster, Dao.MasterData.ArenaRewardMasterEntry, Model.MasterData.ArenaRewardModel>
    {
        public override Model.MasterData.ArenaRewardModel CreateById(uint id)
        {
            // ID 0 is the no-row case and yields null.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            // Arguments are positional: ID, win count and weight come first, then slots 1 to 6,
            // each as type, ID, count. For example, slot 2 fills arguments 7 to 9.
            return new Model.MasterData.ArenaRewardModel(dao.ID, dao.WinCount, dao.Weight, dao.RewardType1, dao.RewardId1, dao.RewardNum1, dao.RewardType2, dao.RewardId2, dao.RewardNum2, dao.RewardType3, dao.RewardId3, dao.RewardNum3, dao.RewardType4, dao.RewardId4, dao.RewardNum4, dao.RewardType5, dao.RewardId5, dao.RewardNum5, dao.RewardType6, dao.RewardId6, dao.RewardNum6);
        }

        public override List<Model.MasterData.ArenaRewardModel> CreateAll()
        {
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

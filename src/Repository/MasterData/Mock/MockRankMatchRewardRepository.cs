/*
 * Builds RankMatchRewardModel objects from cached master entries. Each entry's fields are
 * converted with explicit casts before being passed to the model constructor. CreateAll runs every
 * entry from GetAllEntries through CreateById.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockRankMatchRewardRepository : MockMasterDaoRepositoryBase<RankMatchRewardMaster, RankMatchRewardMasterEntry, RankMatchRewardModel>
    {
        /// <summary>
        /// Id 0 and a null cache result both return null.
        /// </summary>
        public override RankMatchRewardModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            RankMatchRewardMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            // After the rank match id, order range, rank id and card id list come six reward
            // slots, each as an ItemType, Num, Id triple in that order. A maintainer must keep
            // that positional order intact.
            var model = new RankMatchRewardModel(entry.ID, (uint)entry.RankMatchId, (uint)entry.MinOrder, (uint)entry.MaxOrder, (uint)entry.RankId, (string)entry.CardIdList, (uint)entry.ItemType1, (uint)entry.Num1, (uint)entry.Id1, (uint)entry.ItemType2, (uint)entry.Num2, (uint)entry.Id2, (uint)entry.ItemType3, (uint)entry.Num3, (uint)entry.Id3, (uint)entry.ItemType4, (uint)entry.Num4, (uint)entry.Id4, (uint)entry.ItemType5, (uint)entry.Num5, (uint)entry.Id5, (uint)entry.ItemType6, (uint)entry.Num6, (uint)entry.Id6);
            return model;
        }

        /// <summary>
        /// Keeps GetAllEntries order; an entry with ID 0 becomes a null element.
        /// </summary>
        public override List<RankMatchRewardModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}

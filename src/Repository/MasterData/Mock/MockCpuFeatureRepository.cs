using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds CPU feature models from cached rows. Each model holds paired player and CPU
    /// coefficients for life, hand, board unit count, board total stats and board line. CreateAll
    /// maps every entry through CreateById.
    /// </summary>
    public class MockCpuFeatureRepository : MockMasterDaoRepositoryBase<Dao.MasterData.CpuFeatureMaster, Dao.MasterData.CpuFeatureMasterEntry, Model.MasterData.CpuFeatureModel>
    {
        public override Model.MasterData.CpuFeatureModel CreateById(uint id)
        {
            // Returns null for ID 0 without a cache read.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            // The coefficients are passed as player then CPU for each of the five factors, ten
            // values after the ID.
            return new Model.MasterData.CpuFeatureModel(dao.ID, dao.PlayerLifeCoefficient, dao.CpuLifeCoefficient, dao.PlayerHandCoefficient, dao.CpuHandCoefficient, dao.PlayerBoardUnitNumCoefficient, dao.CpuBoardUnitNumCoefficient, dao.PlayerBoardTotalStatsCoefficient, dao.CpuBoardTotalStatsCoefficient, dao.PlayerBoardLineCoefficient, dao.CpuBoardLineCoefficient);
        }

        public override List<Model.MasterData.CpuFeatureModel> CreateAll()
        {
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

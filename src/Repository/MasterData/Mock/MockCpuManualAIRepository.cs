using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds manual CPU AI step models from cached rows. Each row gives an AI logic ID, a turn
    /// number, an action type, a card and field index, and target choices. CreateAll maps every
    /// entry through CreateById.
    /// </summary>
    public class MockCpuManualAIRepository : MockMasterDaoRepositoryBase<Dao.MasterData.CpuManualAIMaster, Dao.MasterData.CpuManualAIMasterEntry, Model.MasterData.CpuManualAIModel>
    {
        public override Model.MasterData.CpuManualAIModel CreateById(uint id)
        {
            // ID 0 means no row and yields null.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            return new Model.MasterData.CpuManualAIModel(dao.ID, dao.AILogicId, dao.TurnNum, dao.ManualAIType, dao.CardId, dao.FieldIndex, dao.DropTargetType, dao.ChoiceSideType, dao.ChoiceTargetType, dao.ChoiceIndex, dao.Value);
        }

        public override List<Model.MasterData.CpuManualAIModel> CreateAll()
        {
            // One freshly built model per entry, in the order GetAllEntries yields them.
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}

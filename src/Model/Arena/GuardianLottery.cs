/*
 * Draws a guardian at random from a relative-weight LottableList. Each guardian uses its weight
 * from the pick weight list, or 1000 when it has none. By default Lot sets the drawn guardian's
 * weight to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Domain.Collections.Generic;
using MIDEFEN.Domain.Collections.Generic.Lot;
using Mana.Model.MasterData;

namespace Mana.Model.Arena
{
    public class GuardianLottery
    {
        private LottableList<GuardianModel, RelativeLot> _lottableList;

        private static readonly uint _DEFAULT_WEIGHT = 1000;

        public GuardianLottery(List<GuardianModel> guardianModelList, List<ArenaPickGuardianWeightModel> arenaPickGuardianWeightModelList)
        {
            // ToDictionary throws if a guardian ID appears twice in either list.
            Dictionary<uint, GuardianModel> guardianIdToGuardianModelMap = guardianModelList.ToDictionary(model => model.ID, model => model);
            Dictionary<uint, uint> guardianIdToWeightMap = arenaPickGuardianWeightModelList.ToDictionary(model => model.ID, model => model.Weight);

            _lottableList = new LottableList<GuardianModel, RelativeLot>();
            guardianModelList.ForEach(guardianModel => {
                // A guardian missing from the weight list gets the default 1000, converted to
                // float like listed weights.
                float weight = guardianIdToWeightMap.ContainsKey(guardianModel.ID) ? guardianIdToWeightMap[guardianModel.ID] : _DEFAULT_WEIGHT;
                _lottableList.Add(guardianModel, weight);
            });
        }

        public GuardianModel Lot(bool removeLotted = true)
        {
            GuardianModel model = _lottableList.Lot();
            if (removeLotted)
            {
                _lottableList.Replace(model, 0);
            }

            return model;
        }
    }
}

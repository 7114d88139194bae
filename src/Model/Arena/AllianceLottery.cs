/*
 * Draws an alliance id at random, weighted by the summed pick weights of that alliance's
 * guardians, optionally without repeats.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Domain.Collections.Generic;
using MIDEFEN.Domain.Collections.Generic.Lot;
using GuardProperty;
using Mana.Model.MasterData;

namespace Mana.Model.Arena
{
    public class AllianceLottery
    {
        private static readonly uint _DEFAULT_WEIGHT = 1000u;

        private LottableList<GuardUint, RelativeLot> _lottableList;

        /// <summary>
        /// Every weight model's ID must be a guardian id in guardianModelList, or the lookup
        /// throws, and duplicate guardian ids make ToDictionary throw. For example, guardians 1 and
        /// 2 in alliance 10 with weights 300 and 200 give alliance 10 a weight of 500.
        /// </summary>
        public AllianceLottery(List<GuardianModel> guardianModelList, List<ArenaPickGuardianWeightModel> arenaPickGuardianWeightModelList)
        {
            // 守り神IDから守り神モデルインスタンスをすぐに引けるディクショナリを作る
            var guardianIdToGuardianModelMap = guardianModelList.ToDictionary(model => model.ID, model => model);

            // 陣営IDから陣営の重みを引けるディクショナリを作る
            Dictionary<uint, uint> allianceIdToWeightMap = arenaPickGuardianWeightModelList
                .GroupBy(model => guardianIdToGuardianModelMap[model.ID].AllianceId)
                .ToDictionary(grouping => grouping.Key,
                    grouping => (uint)grouping.Sum(model => model.Weight));

            _lottableList = new LottableList<GuardUint, RelativeLot>();

            allianceIdToWeightMap.ToList().ForEach(kv => _lottableList.Add(new GuardUint(kv.Key), kv.Value));
        }

        // 当選します
        public uint Lot(bool removeLotted = true)
        {
            var result = _lottableList.Lot();

            // 複数個当選しないよう、当選したモデルは排除する
            if (removeLotted)
            {
                _lottableList.Replace(result, 0);
            }

            // Returns the alliance id held by the drawn GuardUint.
            return result.Value;
        }
    }
}

/*
 * Multiplies a weight by the ratio registered for an expansion ID. IDs without a ratio pass
 * through unchanged, so 1000 with ratio 1.5 gives 1500.
 */
using System.Collections.Generic;

namespace Mana.Model.Arena
{
    public class ExpansionRatioAdjuster
    {
        private Dictionary<uint, float> _expansionIdToRatioMap;

        public ExpansionRatioAdjuster()
        {
            _expansionIdToRatioMap = new Dictionary<uint, float>();
        }

        public void Add(float ratio, uint expansionId)
        {
            // Adding the same expansion ID twice throws ArgumentException.
            _expansionIdToRatioMap.Add(expansionId, ratio);
        }

        public float Adjust(float weight, uint expansionId)
        {
            if (!_expansionIdToRatioMap.ContainsKey(expansionId)) return weight;

            return weight*_expansionIdToRatioMap[expansionId];
        }
    }
}

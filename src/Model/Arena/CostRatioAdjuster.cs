/*
 * Multiplies a weight by the ratio registered for a cost. Costs without a ratio return the weight
 * unchanged.
 */
using System.Collections.Generic;

namespace Mana.Model.Arena
{
    public class CostRatioAdjuster
    {
        private Dictionary<uint, float> _costToRatioMap;

        public CostRatioAdjuster()
        {
            _costToRatioMap = new Dictionary<uint, float>();
        }

        public void Add(float ratio, uint cost)
        {
            // Registering the same cost twice throws ArgumentException.
            _costToRatioMap.Add(cost, ratio);
        }

        public float Adjust(float weight, uint cost)
        {
            if (!_costToRatioMap.ContainsKey(cost)) return weight;

            return weight*_costToRatioMap[cost];
        }
    }
}

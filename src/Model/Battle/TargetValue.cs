/*
 * Immutable per-target payload: a user id, up to three integers, two flags and the field index of
 * a unit target. Optional values left unset default to zero or false.
 */
using UnityEngine;

namespace Mana.Model.Battle
{
    public class TargetValue
    {
        public readonly uint userId;

        public readonly int value1;

        public readonly int value2;

        public readonly int value3;

        public readonly bool bool1;

        public readonly bool bool2;

        /// <summary>
        /// Zero for the guardian entries that TargetValueSet builds.
        /// </summary>
        public readonly uint fieldIndex;

        public TargetValue(uint userId, int value1, int value2 = 0, int value3 = 0, bool bool1 = false, bool bool2 = false, uint fieldIndex = 0)
        {
            this.userId = userId;
            this.value1 = value1;
            this.value2 = value2;
            this.value3 = value3;
            this.bool1 = bool1;
            this.bool2 = bool2;
            this.fieldIndex = fieldIndex;
        }
    }
}

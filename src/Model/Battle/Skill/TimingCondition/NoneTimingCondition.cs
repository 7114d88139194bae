/*
 * Fallback trigger condition with no restriction: SatisfiesCondition always returns true.
 */
using UnityEngine;


namespace Mana.Model.Battle.Skill.TimingCondition
{
    public class NoneTimingCondition : ITimingCondition
    {
        public NoneTimingCondition()
        {
        }

        public bool SatisfiesCondition()
        {
            return true;
        }
    }
}

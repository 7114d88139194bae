using System.Collections.Generic;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// A condition that a keyword or passive ability checks before it takes effect. The
    /// arguments come from the ability's master data; each subclass reads its own indexes.
    /// </summary>
    public abstract class ActiveConditionBase
    {
        protected List<int> _conditionArgList;

        protected ActiveConditionBase(List<int> conditionArgList)
        {
            _conditionArgList = conditionArgList ?? new List<int>();
        }

        public abstract bool SatisfiesCondition();
    }
}

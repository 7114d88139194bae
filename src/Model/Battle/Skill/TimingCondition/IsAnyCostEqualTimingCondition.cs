/*
 * Trigger condition that passes when the watched life model is a UserCard whose GetCost() equals
 * any cost in the timing argument list. A non-card model or an empty list fails.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TimingCondition
{
    /// <summary>
    /// 指定したコストのいずれかに合致しているか検証する
    /// </summary>
    public class IsAnyCostEqualTimingCondition : ITimingCondition
    {
        /// <summary>
        /// Costs taken from the skill's timing arguments; a single match is enough.
        /// </summary>
        private readonly List<int> _timingArgList;

        private readonly ILifeModel _targetLifeModel;

        public IsAnyCostEqualTimingCondition(List<int> timingArgList, ILifeModel targetLifeModel)
        {
            _timingArgList = timingArgList;
            _targetLifeModel = targetLifeModel;
        }

        public bool SatisfiesCondition()
        {
            if (_targetLifeModel is UserCard && _timingArgList.Any(cost => cost == ((UserCard)_targetLifeModel).GetCost()))
            {
                return true;
            }

            return false;
        }
    }
}

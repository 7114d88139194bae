/*
 * Trigger condition that passes when the watched life model is a UserCard whose card info element
 * type, read as its integer value, is in the timing argument list. Other models and an empty list
 * fail.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TimingCondition
{
    /// <summary>
    /// 指定した属性のいずれかに合致しているか検証する
    /// </summary>
    public class IsSpecifiedElementTimingCondition : ITimingCondition
    {
        /// <summary>
        /// Element types as integers, compared against the enum cast to int.
        /// </summary>
        private readonly List<int> _timingArgList;

        private readonly ILifeModel _targetLifeModel;

        public IsSpecifiedElementTimingCondition(List<int> timingArgList, ILifeModel targetLifeModel)
        {
            _timingArgList = timingArgList;
            _targetLifeModel = targetLifeModel;
        }

        public bool SatisfiesCondition()
        {
            if (_targetLifeModel is UserCard && _timingArgList.Any(elementTypeId => elementTypeId == (int)((UserCard)_targetLifeModel).CardInfo.ElementType))
            {
                return true;
            }

            return false;
        }
    }
}

/*
 * Trigger condition that passes when the watched life model is a UserCard whose card info TribeId
 * appears in the timing argument list. Anything else, including an empty list, fails.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TimingCondition
{
    /// <summary>
    /// 指定した種族のいずれかに合致しているか検証する
    /// </summary>
    public class IsSpecifiedTribeTimingCondition : ITimingCondition
    {
        /// <summary>
        /// Tribe ids from the skill's timing arguments; one match suffices.
        /// </summary>
        private readonly List<int> _timingArgList;

        private readonly ILifeModel _targetLifeModel;

        public IsSpecifiedTribeTimingCondition(List<int> timingArgList, ILifeModel targetLifeModel)
        {
            _timingArgList = timingArgList;
            _targetLifeModel = targetLifeModel;
        }

        public bool SatisfiesCondition()
        {
            if (_targetLifeModel is UserCard && _timingArgList.Any(tribeId => tribeId == ((UserCard)_targetLifeModel).CardInfo.TribeId))
            {
                return true;
            }

            return false;
        }
    }
}

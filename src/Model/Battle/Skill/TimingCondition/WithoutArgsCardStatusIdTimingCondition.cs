/*
 * Exclusion condition: it fails only when the watched model is a UserCard whose CardStatusId is in
 * the timing argument list. It passes in every other case, including non-card models and an empty
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TimingCondition
{
    /// <summary>
    /// 指定したカードステータスIDを除く場合に発火する（指定したカードステータスIDの場合は発火しない）
    /// </summary>
    public class WithoutArgsCardStatusIdTimingCondition : ITimingCondition
    {
        /// <summary>
        /// Status ids that block the trigger.
        /// </summary>
        private readonly List<int> _timingArgList;

        private readonly ILifeModel _targetLifeModel;

        public WithoutArgsCardStatusIdTimingCondition(List<int> timingArgList, ILifeModel targetLifeModel)
        {
            _timingArgList = timingArgList;
            _targetLifeModel = targetLifeModel;
        }

        public bool SatisfiesCondition()
        {
            if (_targetLifeModel is UserCard && _timingArgList.Any(cardStatusId => cardStatusId == ((UserCard)_targetLifeModel).CardStatusId))
            {
                return false;
            }
            return true;
        }
    }
}

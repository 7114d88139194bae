/*
 * Reports whether the self user has any available action. It asks an attack checker first and then
 * a play checker, and the combined result is actionable as soon as either one is.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.ActionableConditionChecker;

namespace Mana.Model.Battle
{
    public class ActionableChecker : IBattleActionableConditionChecker
    {
        private BattleInfo _battleInfo;

        private List<IBattleActionableConditionChecker> _actionableConditionCheckerList;

        public ActionableChecker(BattleInfo battleInfo)
        {
            _battleInfo = battleInfo;

            _actionableConditionCheckerList = new List<IBattleActionableConditionChecker>();
            _actionableConditionCheckerList.Add(new AttackableChecker(_battleInfo));
            _actionableConditionCheckerList.Add(new PlayableChecker(_battleInfo));
        }

        public ActionableCheckResult Check()
        {
            // Any stops at the first actionable result, so the play check is skipped when an
            // attack is possible. Sub-results' messages are not carried over.
            bool hasActionableCondition =
                _actionableConditionCheckerList.Any(actionableConditionChecker => actionableConditionChecker.Check().IsActionable);
            return new ActionableCheckResult(hasActionableCondition);
        }
    }
}

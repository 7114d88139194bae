/*
 * Reports the self user as actionable when any of its alive cards can attack, returning at the
 * first such card. An empty alive list gives a non-actionable result with no message.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.ActionableConditionChecker
{
    public class AttackableChecker : IBattleActionableConditionChecker
    {
        private BattleInfo _battleInfo;

        public AttackableChecker (BattleInfo battleInfo)
        {
            _battleInfo = battleInfo;
        }

        public ActionableCheckResult Check()
        {
            BattleUser selfUser = _battleInfo.SelfUser;
            var userCardList = selfUser.AliveUserCardList();
            foreach (var userCard in userCardList)
            {
                if (userCard.CanAttack())
                {
                    return new ActionableCheckResult(true);
                }
            }

            return new ActionableCheckResult(false);
        }
    }
}

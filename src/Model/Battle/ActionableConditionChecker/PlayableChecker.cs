/*
 * Reports whether the self user can play something. A usable guardian power is enough on its own.
 * Otherwise each card in hand with enough mana is tested against its skill target, and the first
 * usable result is returned together with its message.
 */
using System.Collections.Generic;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;

namespace Mana.Model.Battle.ActionableConditionChecker
{
    public class PlayableChecker : IBattleActionableConditionChecker
    {
        private BattleInfo _battleInfo;

        public PlayableChecker(BattleInfo battleInfo)
        {
            _battleInfo = battleInfo;
        }

        public ActionableCheckResult Check()
        {
            BattleUser selfUser = _battleInfo.SelfUser;

            List<uint> cardIdListInHand = selfUser.CardIdListInHand;
            // Guardian power is checked before the hand, so an empty hand can still be actionable.
            if (selfUser.CanUseGuardianPower())
            {
                return new ActionableCheckResult(true);
            }

            foreach (var cardId in cardIdListInHand)
            {
                var cardInfo = CardInfo.Create(cardId);
                if (!selfUser.HasEnoughManaForUse(cardInfo))
                {
                    continue;
                }

                ActionableCheckResult result = IsUsable(_battleInfo, cardInfo, selfUser);
                if (result.IsActionable)
                {
                    return result;
                }
            }

            return new ActionableCheckResult(false);
        }

        /// <summary>
        /// Returns a message key when mana is short. Otherwise it defers to the skill target built
        /// from the card's target type, which decides usability.
        /// </summary>
        public static ActionableCheckResult IsUsable(BattleInfo battleInfo, CardInfo cardInfo, BattleUser user)
        {
            if (!user.HasEnoughManaForUse(cardInfo))
            {
                bool isActionable = false;
                return new ActionableCheckResult(isActionable, "BATTLE_SCENE_NOT_ENOUGH_MANA_FOR_USE");
            }

            SkillTarget skillTarget = SkillTargetFactory.Build(cardInfo.TargetType);
            return skillTarget.IsUsable(battleInfo, user);
        }
    }
}

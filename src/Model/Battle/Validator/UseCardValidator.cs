/*
 * Checks whether the acting player may use a card now. It first checks that it is their turn and
 * their battle state has not reached main end, then that they have enough mana for the card. A
 * turn failure is reported in preference to a mana failure.
 */
using UnityEngine;
using Mana.Model.Battle;
using Mana.Model.Card;

namespace Mana.Model.Battle.Validator
{
    public class UseCardValidator : IBattleValidator
    {
        private CardInfo _cardInfo;

        private BattleTargetInfo _battleTargetInfo;

        private BattleInfo _battleInfo;

        public UseCardValidator(CardInfo cardInfo, BattleTargetInfo battleTargetInfo, BattleInfo battleInfo)
        {
            _cardInfo = cardInfo;
            _battleTargetInfo = battleTargetInfo;
            _battleInfo = battleInfo;
        }

        public BattleValidationResult Validate()
        {
            if (_IsValidAttackingSide() == false)
            {
                return new BattleValidationResult(false, "BATTLE_SCENE_NOT_YOUR_TURN");
            }

            if (_HasEnoughMana() == false)
            {
                return new BattleValidationResult(false, "BATTLE_SCENE_NOT_ENOUGH_MANA_FOR_USE");
            }

            return new BattleValidationResult(true);
        }

        private bool _IsValidAttackingSide()
        {
            // The actor comes from the target info's ActionUserId, not from the card.
            if (_battleInfo.AttackingSide.UserId != _battleTargetInfo.ActionUserId)
            {
                return false;
            }
            if (_battleInfo.AttackingSide.IsBattleStateMainEnd)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The mana rule itself is HasEnoughManaForUse on the user looked up by that same id.
        /// </summary>
        private bool _HasEnoughMana()
        {
            var user = _battleInfo.GetUserByUserId(_battleTargetInfo.ActionUserId);

            if (!user.HasEnoughManaForUse(_cardInfo))
            {
                return false;
            }

            return true;
        }
    }
}

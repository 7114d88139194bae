/*
 * Decides whether a creature at a given field cell may attack now. Checks run in a fixed order and
 * the first failure supplies the message key: card removed from that cell, not the attacker's
 * turn, summoning sickness, frozen, unattackable, then no attacks left. The result is valid only
 * when every check passes.
 */
using UnityEngine;
using Mana.Model.Card;
using Mana.Model.Battle;

namespace Mana.Model.Battle.Validator
{
    public class AttackValidator : IBattleValidator
    {
        private uint _attackerUserId;

        private uint _attackerFieldIndex;

        private BattleInfo _battleInfo;

        public AttackValidator(uint attackerUserId, uint attackerFieldIndex, BattleInfo battleInfo)
        {
            _attackerUserId = attackerUserId;
            _attackerFieldIndex = attackerFieldIndex;
            _battleInfo = battleInfo;
        }

        public BattleValidationResult Validate()
        {
            var user = _battleInfo.GetUserByUserId(_attackerUserId);
            var userCard = user.GetCreatureUserCardByFieldIndex(_attackerFieldIndex);

            // The removed check comes first, so an emptied cell reports removal even when it is
            // not that player's turn.
            if (userCard == null)
            {
                return new BattleValidationResult(false, "BATTLE_SCENE_CANT_ATTACK_BY_REMOVED");
            }
            if (_battleInfo.AttackingSide.UserId != user.UserId)
            {
                return new BattleValidationResult(false, "BATTLE_SCENE_NOT_YOUR_TURN");
            }
            if (userCard.IsSummoningSickness)
            {
                return new BattleValidationResult(false, "CANT_ATTACK_BY_SUMMONING_SICKNESS");
            }
            if (userCard.HasFrozen())
            {
                return new BattleValidationResult(false, "BATTLE_SCENE_CANT_ATTACK_BY_FROZEN");
            }
            if (userCard.HasUnattackable())
            {
                return new BattleValidationResult(false, "BATTLE_SCENE_CANT_ATTACK_BY_UNATTACKABLE");
            }
            // Remaining attack count is checked last, after every status that forbids attacking.
            if (!userCard.HasRemainAttackCount())
            {
                return new BattleValidationResult(false, "ALREADY_ATTACKED");
            }
            return new BattleValidationResult(true);
        }
    }
}

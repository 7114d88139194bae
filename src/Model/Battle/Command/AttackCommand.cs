/*
 * Resolves one attack in a single damage step. _Execute checks that both sides still live, builds
 * the damage pairs, lets the logic API apply them together, and reads each result back by the
 * index of its pair. The child queue starts with the follow-up commands of the damage results,
 * then adds the post-attack triggers of the attacking side and then those of the defending side.
 * The result also records the defender the attacker would have met without taunt.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// A unit attacks: it deals its power to the defender (a unit or a guardian); a defending unit
    /// deals its power back at the same time. The attacker uses one of its attacks, and the
    /// post-attack abilities of both sides trigger.
    /// </summary>
    public class AttackCommand : LogicCommandBase
    {
        private readonly UserCard _attacker;
        private readonly ILifeModel _defender;

        public AttackCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            var buildInfo = (AttackCommandBuildInfo)commandBuildInfo;
            _attacker = buildInfo.AttackerUserCard;
            _defender = buildInfo.DefenderLifeModel;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // A pre-attack ability may have killed either side: a dead attacker does not attack, and
            // an attack on a dead defender is cancelled.
            if (_attacker.IsDead())
            {
                return new LogicCommandResultInfo(false);
            }
            if (_defender.IsDead())
            {
                return new LogicCommandResultInfo(new AttackCancelCommandResult(CommandType.AttackCancel.ToString(), _commandSource, _battleInfo, _battleTargetInfo, _attacker));
            }
            var originalDefender = AttackTargetFinder.GetDefenderLifeModelUnaffectedByTaunt(_attacker, _battleInfo);
            var defenderUnit = _defender as UserCard;
            // This is read before Damage changes it, because the guts flag below compares the
            // damage dealt with this value.
            uint defenderLifeBefore = _defender.GetCurrentLife();

            // Pair 0 is always attacker to defender. Pair 1, the counter-blow, exists only when
            // the defender is a unit, since a guardian strikes nothing back. The result indexes
            // read below depend on this order.
            var damageSetList = new List<DamageLifeModelSet>
            {
                new DamageLifeModelSet(_attacker, _defender, _attacker.GetCurrentPower()),
            };
            if (defenderUnit != null)
            {
                damageSetList.Add(new DamageLifeModelSet(defenderUnit, _attacker, defenderUnit.GetCurrentPower()));
            }
            // The attack is counted before any damage is applied, so it still counts if the
            // counter-blow kills the attacker.
            _attacker.IncrementAttackCount();

            DamageResultCollection damageResults = _logicCommandAPI.Damage(damageSetList);
            var toDefender = damageResults.GetDamageResultParameterByIndex(0);
            // This is null for a guardian defender, so its fields in the result fall back to 0 and
            // false.
            var toAttacker = defenderUnit != null ? damageResults.GetDamageResultParameterByIndex(1) : null;

            var childQueue = new Queue<ILogicCommand>(damageResults.ResultQueue);
            _battleInfo.GetAttackingSideUser().TriggerUserCardOnPostAttack(_battleInfo, _attacker, _defender).ToList().ForEach(childQueue.Enqueue);
            _battleInfo.GetDefenderSideUser().TriggerUserCardOnPostAttack(_battleInfo, _attacker, _defender).ToList().ForEach(childQueue.Enqueue);

            var defenderUser = _battleInfo.GetOpponentBattleUserOf(_attacker.ControllerUserId);
            // Without taunt the attacker would have hit originalDefender: a unit is targeted as a
            // card, and anything else as the opponent user.
            var originalTargetInfo = originalDefender is UserCard
                ? new BattleTargetInfo(_callerUserId, (UserCard)originalDefender)
                : new BattleTargetInfo(_callerUserId, defenderUser.UserId);
            // The last flag is set when a unit defender with guts takes damage at least equal to
            // its life before the attack. For example, life 3 and damage 3 set it, but damage 2
            // does not.
            var result = new AttackCommandResult(
                _commandName, _commandSource, _battleInfo, _battleTargetInfo, originalTargetInfo,
                toAttacker == null ? 0 : toAttacker.damageValue,
                toDefender.damageValue,
                _attacker.ControllerUserId,
                defenderUser.UserId,
                _attacker.FieldIndex,
                defenderUnit == null ? 0 : defenderUnit.FieldIndex,
                toAttacker != null && toAttacker.isReduceDamage,
                toDefender.isReduceDamage,
                toAttacker != null && toAttacker.isBarrierDamage,
                toDefender.isBarrierDamage,
                defenderUnit != null && defenderUnit.HasGuts() && toDefender.damageValue >= defenderLifeBefore);
            var resultQueue = new Queue<LogicResultDataBase>();
            resultQueue.Enqueue(result);
            return new LogicCommandResultInfo(resultQueue, childQueue, true);
        }
    }
}

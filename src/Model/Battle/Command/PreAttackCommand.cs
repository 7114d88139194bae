/*
 * Lets both sides' pre-attack abilities fire before the attacker creature battles the single
 * defender target. Commands are queued attacking side first, then defender side. When neither side
 * produces any command, the command returns a flag-only result. A PreAttackCommandResult is only
 * produced when something actually triggers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.Model.Battle.Command {
    public class PreAttackCommand : LogicCommandBase {
        /// <summary>
        /// The attacker is identified by owning user and field index rather than by a card
        /// reference.
        /// </summary>
        private uint _attackerUserId;
        private uint _attackerFieldIndex;

        public PreAttackCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo) {
            var buildInfo = (PreAttackCommandBuildInfo) commandBuildInfo;
            _attackerUserId = buildInfo.AttackerUserId;
            _attackerFieldIndex = buildInfo.FieldIndex;
        }

        protected override LogicCommandResultInfo _Execute() {
            var childCommandQueue = new Queue<ILogicCommand>();

            var attackerUser = _battleInfo.GetUserByUserId(_attackerUserId);
            // The attacker is looked up on the stored attacker user at the given field index.
            var attacker = attackerUser.GetCreatureUserCardByFieldIndex(_attackerFieldIndex);
            // The defender comes from the target info and must resolve to a single target.
            var defender = _battleTargetInfo.GetSingleTarget(_battleInfo);

            // バトルの前に、攻撃側の使用者能力を起動
            _battleInfo.GetAttackingSideUser().TriggerUserCardOnPreAttack(_battleInfo, attacker, defender).ToList().ForEach(command => childCommandQueue.Enqueue(command));

            // バトルの前に、防御側の使用者能力を起動
            _battleInfo.GetDefenderSideUser().TriggerUserCardOnPreAttack(_battleInfo, attacker, defender).ToList().ForEach(command => childCommandQueue.Enqueue(command));


            // With nothing triggered, the bool-only constructor is used, so no result data object
            // is created.
            if (childCommandQueue.Count == 0) {
                return new LogicCommandResultInfo(false);
            } else {
                // The result echoes the attacker's user id and field index, not the card itself.
                return new LogicCommandResultInfo(new PreAttackCommandResult(_commandName, _commandSource, _battleInfo, _battleTargetInfo, _attackerUserId, _attackerFieldIndex), childCommandQueue, false);
            }
        }
    }

    public class PreAttackCommandResult : LogicResultData {
        public readonly uint AttackerUserId;
        public readonly uint AttackerFieldindex;

        public PreAttackCommandResult(string commandName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo,
            uint attackerUserId, uint attackerFieldIndex) : base(commandName, commandSource, battleInfo, battleTargetInfo) {
            AttackerUserId = attackerUserId;
            AttackerFieldindex = attackerFieldIndex;
        }
    }
}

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
            var damageSetList = new List<DamageLifeModelSet>
            {
                new DamageLifeModelSet(_attacker, _defender, _attacker.GetCurrentPower()),
            };
            var defenderUnit = _defender as UserCard;
            if (defenderUnit != null)
            {
                damageSetList.Add(new DamageLifeModelSet(defenderUnit, _attacker, defenderUnit.GetCurrentPower()));
            }
            _attacker.IncrementAttackCount();

            DamageResultCollection damageResults = _logicCommandAPI.Damage(damageSetList);
            var childQueue = new Queue<ILogicCommand>(damageResults.ResultQueue);
            _battleInfo.GetAttackingSideUser().TriggerUserCardOnPostAttack(_battleInfo, _attacker, _defender).ToList().ForEach(childQueue.Enqueue);
            _battleInfo.GetDefenderSideUser().TriggerUserCardOnPostAttack(_battleInfo, _attacker, _defender).ToList().ForEach(childQueue.Enqueue);

            var resultQueue = new Queue<LogicResultDataBase>();
            resultQueue.Enqueue(new LogicResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo));
            return new LogicCommandResultInfo(resultQueue, childQueue, true);
        }
    }
}

/*
 * At turn start, collects the commands produced by the turn-start triggers of both users and of
 * their cards, and returns them as child commands with an empty result-data queue.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command
{
    public class TriggerOnTurnStartCommand : LogicCommandBase
    {
        public TriggerOnTurnStartCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var childLogicCommandQueue = new Queue<ILogicCommand>();

            // Both users' own triggers are queued before any card trigger, attacker before
            // defender. The turn-end command instead finishes one side's user and cards before
            // moving to the other side.
            _battleInfo.GetAttackingSideUser().TriggerBattleUserOnTurnStart(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));
            _battleInfo.GetDefenderSideUser().TriggerBattleUserOnTurnStart(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));

            // Card-level triggers come next, again attacker first.
            _battleInfo.GetAttackingSideUser().TriggerUserCardOnTurnStart(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));
            _battleInfo.GetDefenderSideUser().TriggerUserCardOnTurnStart(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));

            return new LogicCommandResultInfo(new Queue<LogicResultDataBase>(), childLogicCommandQueue, false, false);
        }
    }
}

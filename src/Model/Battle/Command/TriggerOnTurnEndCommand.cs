/*
 * At turn end, collects the commands produced by the turn-end triggers of both users and of their
 * cards, and returns them as child commands with an empty result-data queue.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command
{
    public class TriggerOnTurnEndCommand : LogicCommandBase
    {
        public TriggerOnTurnEndCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var childLogicCommandQueue = new Queue<ILogicCommand>();

            // The attacking side is collected first, user-level triggers before card triggers, and
            // queue order follows this collection order.
            _battleInfo.GetAttackingSideUser().TriggerBattleUserOnTurnEnd(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));
            _battleInfo.GetAttackingSideUser().TriggerUserCardOnTurnEnd(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));

            // The defender's triggers follow in the same user-then-cards order.
            _battleInfo.GetDefenderSideUser().TriggerBattleUserOnTurnEnd(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));
            _battleInfo.GetDefenderSideUser().TriggerUserCardOnTurnEnd(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));

            return new LogicCommandResultInfo(new Queue<LogicResultDataBase>(), childLogicCommandQueue, false, false);
        }
    }
}

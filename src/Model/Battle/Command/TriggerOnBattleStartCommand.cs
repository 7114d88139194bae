/*
 * Collects battle-start abilities of the attacking side and then the defender side into the child
 * queue. The command returns an empty result-data queue of its own. If neither side has such
 * abilities the child queue is simply empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command {
    public class TriggerOnBattleStartCommand : LogicCommandBase {

        public TriggerOnBattleStartCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo) {}

        protected override LogicCommandResultInfo _Execute() {
            var childLogicCommandQueue = new Queue<ILogicCommand>();

            //使用者能力を処理に入れる
            _battleInfo.GetAttackingSideUser().TriggerBattleUserOnBattleStart(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));
            _battleInfo.GetDefenderSideUser().TriggerBattleUserOnBattleStart(_battleInfo).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));

            // The empty result queue means this command produces no entry of its own, only the
            // queued abilities.
            return new LogicCommandResultInfo(new Queue<LogicResultDataBase>(), childLogicCommandQueue, false, false);
        }
    }
}

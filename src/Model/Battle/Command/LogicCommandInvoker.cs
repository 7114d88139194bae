using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Runs logic commands against a BattleInfo and gathers their results for the view. A command's
    /// child commands run right after it, before the commands queued after it (depth first). After
    /// a command that changed the board, the state-based actions run: units whose life is gone die.
    /// </summary>
    public class LogicCommandInvoker
    {
        private readonly BattleInfo _battleInfo;
        private readonly Queue<ILogicCommand> _commandQueue = new Queue<ILogicCommand>();

        public LogicCommandInvoker(BattleInfo battleInfo)
        {
            _battleInfo = battleInfo;
        }

        public void AddCommand(ILogicCommand command)
        {
            _commandQueue.Enqueue(command);
        }

        public void AddCommand(CommandBuildInfo commandBuildInfo)
        {
            _commandQueue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
        }

        public Queue<LogicResultDataBase> Execute()
        {
            var resultQueue = new Queue<LogicResultDataBase>();
            while (_commandQueue.Count > 0)
            {
                _Run(_commandQueue.Dequeue(), resultQueue);
            }
            return resultQueue;
        }

        private void _Run(ILogicCommand command, Queue<LogicResultDataBase> resultQueue)
        {
            LogicCommandResultInfo resultInfo = command.Execute();
            foreach (var result in resultInfo.LogicResultDataQueue)
            {
                resultQueue.Enqueue(result);
            }
            foreach (var child in resultInfo.ChildLogicCommandQueue)
            {
                _Run(child, resultQueue);
            }
            if (resultInfo.ShouldCheckStateBasedAction)
            {
                _CheckStateBasedAction(resultQueue);
            }
        }

        /// <summary>
        /// Units whose life reached zero die (one Die command per user holding such units).
        /// </summary>
        private void _CheckStateBasedAction(Queue<LogicResultDataBase> resultQueue)
        {
            if (_battleInfo.SelfUser == null || _battleInfo.OpponentUser == null)
            {
                return;
            }
            foreach (var user in new[] { _battleInfo.GetAttackingSideUser(), _battleInfo.GetDefenderSideUser() })
            {
                List<UserCard> dyingList = user.ReadyToDieUserCardList();
                if (dyingList.Count == 0)
                {
                    continue;
                }
                var buildInfo = new DieCommandBuildInfo(CommandSource.BuildSystemCommandSource(user.UserId), _battleInfo, dyingList.ToList());
                _Run(LogicCommandFactory.Build(buildInfo), resultQueue);
            }
        }
    }
}

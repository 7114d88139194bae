using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Runs logic commands against a BattleInfo and gathers their results for the view. A command's
    /// child commands run right after it, before the commands queued after it (depth first). After
    /// a command that changed the board, the state-based actions run (abilities re-check, units
    /// whose life is gone die).
    /// </summary>
    public class LogicCommandInvoker
    {
        private readonly BattleInfo _battleInfo;
        private readonly Queue<ILogicCommand> _commandQueue = new Queue<ILogicCommand>();
        private bool _isCheckingStateBasedAction;

        /// <summary>
        /// A guard against abilities that keep killing each other forever.
        /// </summary>
        private const int _MAX_STATE_BASED_ACTION_PASS = 100;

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
        /// The state-based actions, repeated until they change nothing more: every ability
        /// re-checks its condition (auras and granted abilities switch on or off), then units
        /// whose life is gone die (one Die command per user). Commands that these start run
        /// inside the same pass.
        /// </summary>
        private void _CheckStateBasedAction(Queue<LogicResultDataBase> resultQueue)
        {
            if (_isCheckingStateBasedAction || _battleInfo.SelfUser == null || _battleInfo.OpponentUser == null)
            {
                return;
            }
            _isCheckingStateBasedAction = true;
            try
            {
                for (int pass = 0; pass < _MAX_STATE_BASED_ACTION_PASS; pass++)
                {
                    var users = new[] { _battleInfo.GetAttackingSideUser(), _battleInfo.GetDefenderSideUser() };
                    foreach (var user in users)
                    {
                        _UpdateAbilities(user, resultQueue);
                    }
                    bool anyDeath = false;
                    foreach (var user in users)
                    {
                        List<UserCard> dyingList = user.ReadyToDieUserCardList();
                        if (dyingList.Count == 0)
                        {
                            continue;
                        }
                        anyDeath = true;
                        var buildInfo = new DieCommandBuildInfo(CommandSource.BuildSystemCommandSource(user.UserId), _battleInfo, dyingList.ToList());
                        _Run(LogicCommandFactory.Build(buildInfo), resultQueue);
                    }
                    if (!anyDeath)
                    {
                        return;
                    }
                }
            }
            finally
            {
                _isCheckingStateBasedAction = false;
            }
        }

        private void _UpdateAbilities(BattleUser user, Queue<LogicResultDataBase> resultQueue)
        {
            var userSource = CommandSource.BuildBattleUserCommandSource(user.UserId);
            var userTarget = new BattleTargetInfo(user.UserId, user.UserId);
            _Run(LogicCommandFactory.Build(new CommandBuildInfo(userSource, CommandType.UpdateBattleUserPassiveAbility.ToString(), _battleInfo, userTarget)), resultQueue);
            _Run(LogicCommandFactory.Build(new CommandBuildInfo(userSource, CommandType.UpdateBattleUserTriggerAbility.ToString(), _battleInfo, userTarget)), resultQueue);
            foreach (var userCard in user.AliveUserCardList())
            {
                var cardSource = CommandSource.BuildUserCardCommandSource(userCard);
                var cardTarget = new BattleTargetInfo(user.UserId, userCard);
                _Run(LogicCommandFactory.Build(new CommandBuildInfo(cardSource, CommandType.UpdateUserCardPassiveAbility.ToString(), _battleInfo, cardTarget)), resultQueue);
                _Run(LogicCommandFactory.Build(new CommandBuildInfo(cardSource, CommandType.UpdateUserCardTriggerAbility.ToString(), _battleInfo, cardTarget)), resultQueue);
            }
        }
    }
}

/*
 * Base for battle logic commands built from a CommandBuildInfo. The constructor copies the API,
 * source, caller, targets, group id, parent log entry and an optional follow-up factory into
 * protected fields for subclasses. Execute runs a fixed sequence: _PreExecute, registration of
 * battle-log targets, the subclass's _Execute, then _PostExecute, which can append a follow-up
 * command to the result's child queue. Subclasses supply _Execute and may override the other
 * hooks. Follow-up commands are only queued here, never run.
 */
using System;
using System.Collections.Generic;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;

namespace Mana.Model.Battle.Command {
    public abstract class LogicCommandBase : ILogicCommand {

        protected LogicCommandAPI _logicCommandAPI;
        protected string _commandName;
        protected CommandSource _commandSource;
        protected uint _callerUserId;
        protected BattleUser _callerUser;
        protected BattleInfo _battleInfo;
        protected BattleTargetInfo _battleTargetInfo;
        protected CardInfo _commandSourceCardInfo;
        protected CardInfo _cardInfo;
        protected uint _groupId;
        protected BattleLogData _parentBattleLogData;
        protected Func<LogicCommandResultInfo, ILogicCommand> _followingFunc;
        protected List<BattleLogTargetBase> _battleLogTargetList;

        public LogicCommandBase(CommandBuildInfo commandBuildInfo) {
            _logicCommandAPI = commandBuildInfo.LogicCommandAPI;
            _commandName = commandBuildInfo.CommandName;
            _commandSource = commandBuildInfo.CommandSource;
            _callerUserId = _commandSource.userId;
            // Resolved through commandBuildInfo directly, because _battleInfo is only assigned on
            // the next line.
            _callerUser = commandBuildInfo.BattleInfo.GetUserByUserId(_callerUserId);
            _battleInfo = commandBuildInfo.BattleInfo;
            _battleTargetInfo = commandBuildInfo.BattleTargetInfo;
            _commandSourceCardInfo = commandBuildInfo.CommandSource.cardInfo;
            _groupId = commandBuildInfo.GroupId;
            _parentBattleLogData = commandBuildInfo.ParentBattleLogData;
            _battleLogTargetList = new List<BattleLogTargetBase>();
            _followingFunc = commandBuildInfo.FollowingFunc;
        }

        public uint ID { get; private set; }
        public uint GroupId { 
            get { 
                return _groupId;
            }
        }

        /// <summary>
        /// 処理の実行し LogicCommandResultInfo を返す.
        /// 分かりやすさのため Execute() の中は基本メソッドにして
        /// その中で _PreExecute(), _Execute(), _PostExecute() を呼び出して中身全て書かれるようにしている.
        /// このクラスを継承して作られるサブクラスは _Execute() を実装する必要がある.
        /// </summary>
        /// <returns>The execute.</returns>
        public LogicCommandResultInfo Execute() {
            _PreExecute();
            // Targets are registered with the parent log before _Execute changes any battle state.
            _AddBattleLogTarget();
            LogicCommandResultInfo resultInfo = _Execute();
            resultInfo = _PostExecute(resultInfo);
            return resultInfo;
        }

        protected virtual void _PreExecute() { }

        protected abstract LogicCommandResultInfo _Execute();

        /// <summary>
        /// _Execute() が終わった後に実行される処理.
        ///     テストコード内で _Execute() のみを切り出してテストをかける必要がある場合は
        ///     _PostExecute() のオーバーライドメソッドを作成せず _Execute() をオーバーライドすること.
        ///     _Execute() と _PostExecute() をオーバーライドすると二重に処理が走る可能性がある.
        /// </summary>
        protected virtual LogicCommandResultInfo _PostExecute(LogicCommandResultInfo resultInfo) {
            // _followingFunc receives the finished result. If the function or its return value is
            // null, nothing is added; otherwise the command goes to the end of
            // ChildLogicCommandQueue.
            if (_followingFunc != null) {
                var followingCommand = _followingFunc(resultInfo);
                if (followingCommand != null) { 
                    resultInfo.ChildLogicCommandQueue.Enqueue(followingCommand);
                }
            }
            return resultInfo;
        }

        protected virtual void _AddBattleLogTarget() {
            // With no parent log entry nothing is recorded, and _battleLogTargetList stays empty.
            if (_parentBattleLogData == null) { return; }
            var iterator = new BattleTargetInfoIterator(_battleInfo);
            iterator.ForEachBattleUser(
                _battleTargetInfo,
                (BattleUser battleUser) => {
                    // Ownership is judged relative to the self user: Self for that user, Opponent
                    // for anyone else.
                    var ownerType = _battleInfo.IsSelfUser(battleUser) ? OwnerType.Self : OwnerType.Opponent;
                    var battleLogTarget = new GuardianTarget(ownerType, battleUser);
                    _parentBattleLogData.AddBattleLogTarget(battleLogTarget);
                    _battleLogTargetList.Add(battleLogTarget);
                }
            );
            iterator.ForEachUserCard(
                _battleTargetInfo,
                (Action<UserCard>)((UserCard userCard) => {
                    var ownerType = _battleInfo.IsSelfUser(userCard.ControllerUserId) ? OwnerType.Self : OwnerType.Opponent;
                    BattleLogTargetBase battleLogTarget;
                    // Creature cards are logged as UnitTarget, and any other card as
                    // TerrainTarget.
                    if (userCard.IsCreature()) {
                        battleLogTarget = new UnitTarget(ownerType, userCard);
                    } else {
                        battleLogTarget = new TerrainTarget(ownerType, userCard);
                    }
                    _parentBattleLogData.AddBattleLogTarget(battleLogTarget);
                    _battleLogTargetList.Add(battleLogTarget);
                })
            );
        }
    }
}

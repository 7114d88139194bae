/*
 * Kills a list of cards in two passes. First both sides' death triggers are collected for every
 * card, then every card is taken off its controller's field. Because triggers are gathered before
 * any removal, every card in the batch is still on the field while triggers are asked for. Each
 * removed card yields its own result entry, and all entries share one command group ID. Child
 * commands from all triggers come back in one queue.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {
    public class DieCommand : LogicCommandBase {
        private List<UserCard> _userCardList;

        public DieCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            var buildInfo = (DieCommandBuildInfo)commandBuildInfo;
            this._userCardList = buildInfo.UserCardList;
        }

        protected override LogicCommandResultInfo _Execute() {
            var logicResultDataQueue = new Queue<LogicResultDataBase>();
            var childCommandQueue = new Queue<ILogicCommand>();

            // One group ID is taken for the whole batch so the per-card results can be grouped
            // together.
            var commandGroupId = this._battleInfo.GetSequentialCommandGroupID();

            this._userCardList.ForEach(userCard => {
                // For each card, the attacking side's death triggers are queued before the
                // defending side's.
                this._battleInfo.GetAttackingSideUser().TriggerUserCardOnDie(
                    this._battleInfo,
                    userCard
                ).ToList().ForEach(command => {
                    childCommandQueue.Enqueue(command);
                });

                this._battleInfo.GetDefenderSideUser().TriggerUserCardOnDie(
                    this._battleInfo,
                    userCard
                ).ToList().ForEach(command => {
                    childCommandQueue.Enqueue(command);
                });
            });

            this._userCardList.ForEach(userCard => {
                // Each card is removed from the field of the user who controls it.
                var targetUser = this._battleInfo.GetUserByUserId(userCard.ControllerUserId);
                targetUser.RemoveCreatureAt(
                    userCard.FieldIndex,
                    true,
                    true
                );

                // 自分以外（敵）のフィールド上のカードが死んだ場合はBattleMissionLogModelにカードの情報を記録する
                if (!this._battleInfo.IsSelfUser(userCard.ControllerUserId))
                {
                    this._battleInfo.BattleMissionLogModel.DestoryCard(userCard.CardInfo);
                }

                var dieCommandResultData = new DieCommandResult(
                    this._commandName,
                    this._commandSource,
                    this._battleInfo,
                    new BattleTargetInfo(
                        targetUser.UserId,
                        new TargetFieldArea(
                            userCard.FieldIndex,
                            targetUser.UserId
                        )
                    ),
                    commandGroupId,
                    userCard
                );
                logicResultDataQueue.Enqueue(dieCommandResultData);
            });

            return new LogicCommandResultInfo(
                logicResultDataQueue,
                childCommandQueue,
                false,
                false
            );
        }
    }

    public class DieCommandResult : LogicResultData {
        public DieCommandResult(string skillName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId, UserCard diedUserCard)
            : base(skillName, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            // Captured when the result is built, which is after the card has been removed from the
            // field.
            this.HasDeathRattle = diedUserCard.HasDeathRattle();
        }

        // ゲーム固有処理
        public bool HasDeathRattle
        {
            get;
            private set;
        }
    }
}

/*
 * Does not destroy anything itself. For each targeted field index that holds a terrain card, it
 * queues a separate terrain-destroy command for that single index. All commands queued in one
 * execution share one sequential command group ID and this command's log data. The queue is
 * returned as the children of the result.
 */
namespace Mana.Model.Battle.Command
{
    using System.Collections.Generic;

    using Mana.Model.Battle;
    using Mana.Model.Battle.BattleLog;
    using Mana.Model.Battle.Skill;

    /// <summary>指定した地形を破壊するスキルコマンドクラス</summary>
    public class DestroyTerrainSkillCommand : SubSkillLogicCommandBase
    {
        // 追加パラメター無し

        public DestroyTerrainSkillCommand(CommandBuildInfo commandBuildInfo)
            : base(commandBuildInfo, true)
        {
        }

        /// <summary>コマンド実行</summary>
        protected override LogicCommandResultInfo _Execute()
        {
            // The queue stays empty when no targeted index holds terrain, and the result is still
            // returned with it.
            var nextQueue = new Queue<ILogicCommand>();

            // 順次コマンドグループIDを取得する
            uint groupId = _battleInfo.GetSequentialCommandGroupID();

            // 対象の場所に地形がある場合は破壊するコマンドを追加する
            var battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            // The group ID is taken once before this loop, so every command queued here gets the
            // same ID.
            battleTargetInfoIterator.ForEachFieldIndex(_subSkillTargetInfo, (targetUserId, targetFieldIndex) =>
            {
                var targetUser = _battleInfo.GetUserByUserId(targetUserId);
                var targetTerrainUserCard = targetUser.GetTerrainUserCardByFieldIndex(targetFieldIndex);

                if (targetTerrainUserCard != null)
                {
                    // Each command targets exactly one field on one side and keeps the original
                    // acting user.
                    var buildInfo = new DestroyTerrainCommandBuildInfo(
                         _commandSource,
                         _battleInfo,
                         new BattleTargetInfo(_subSkillTargetInfo.ActionUserId, new TargetFieldArea(targetFieldIndex, targetUserId)),
                         groupId,
                         _battleLogData,
                         true);

                    nextQueue.Enqueue(LogicCommandFactory.Build(buildInfo));
                }
            });

            return new LogicCommandResultInfo(
                new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(
                    _subSkillTargetInfo, _subSkill.skillType, 0, 0, 0, false, false), null, 0, _battleLogData),
                nextQueue, false);
        }
    }
}

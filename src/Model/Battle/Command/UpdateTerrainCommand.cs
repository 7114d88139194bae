/*
 * Replaces the terrain on every targeted field with a randomly chosen terrain card. Execution
 * produces no result data itself. It queues a destroy command for each targeted field that
 * currently holds terrain, then a create command for every targeted field, and all of them share
 * one newly issued command group ID.
 */
using Mana.Model.Card;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    public class UpdateTerrainCommand : LogicCommandBase
    {
        private List<CardInfo> _createCardInfoList;
        private uint _skillAnimationID;

        public UpdateTerrainCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            // The build info must be an UpdateTerrainCommandBuildInfo, since any other type makes
            // this cast throw InvalidCastException.
            var cb = (UpdateTerrainCommandBuildInfo)commandBuildInfo;

            _createCardInfoList = cb.CreateCardInfoList;
            _skillAnimationID = cb.SkillAnimationID;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var resultQueue = new Queue<ILogicCommand>();

            // One group ID is issued per execution and shared by every destroy and create command
            // queued below.
            var groupId = _battleInfo.GetSequentialCommandGroupID();

            var targetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            // First pass, destroys only: a field without terrain queues nothing here but still
            // gets a create in the second pass.
            targetInfoIterator.ForEachFieldIndex(_battleTargetInfo, (targetUserId, targetFieldIndex) =>
            {
                var targetUser = _battleInfo.GetUserByUserId(targetUserId);

                var terrainCard = targetUser.GetTerrainUserCardByFieldIndex(targetFieldIndex);

                var targetFieldArea = new TargetFieldArea(targetFieldIndex, targetUser.UserId);
                var battleTargetInfo = new BattleTargetInfo(_battleTargetInfo.ActionUserId, targetFieldArea);

                if (terrainCard != null)
                {
                    var commandBuildInfo = new DestroyTerrainCommandBuildInfo(_commandSource, _battleInfo, battleTargetInfo, groupId, null, true);
                    resultQueue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
                }
            });

            // Because this is a separate pass, every destroy sits ahead of every create in the
            // queue.
            targetInfoIterator.ForEachFieldIndex(_battleTargetInfo, (targetUserId, targetFieldIndex) =>
            {
                var targetUser = _battleInfo.GetUserByUserId(targetUserId);

                var targetFieldArea = new TargetFieldArea(targetFieldIndex, targetUser.UserId);
                var battleTargetInfo = new BattleTargetInfo(_battleTargetInfo.ActionUserId, targetFieldArea);

                // Next(0, Count) gives an index from 0 to Count - 1, for example 0 to 2 for three
                // cards. Each field draws separately from the shared battle random, so iteration
                // order decides which card lands on which field. Index 0 is always read, so the
                // list needs at least one card.
                var randomIndex = _battleInfo.InternalRandom.Next(0, _createCardInfoList.Count);

                var commandBuildInfo = new CreateTerrainCommandBuildInfo(_commandSource, _battleInfo, battleTargetInfo, _createCardInfoList[randomIndex], groupId, null, _skillAnimationID);
                resultQueue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
            });

            return new LogicCommandResultInfo(new Queue<LogicResultDataBase>(), resultQueue, false, false);
        }
    }
}

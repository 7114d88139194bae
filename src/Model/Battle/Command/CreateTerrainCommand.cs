/*
 * Puts a new terrain on a cell. _Execute resolves the single target cell, builds a terrain card
 * with a fresh sequential id for the user who owns that side, and deploys it. It then queues the
 * enter-field triggers of the attacking side first and the defending side second. The skill
 * animation id is only carried into the result.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Places a terrain card on the target cell (a terrain already there is replaced), then the
    /// abilities that watch terrains entering the field trigger.
    /// </summary>
    public class CreateTerrainCommand : LogicCommandBase
    {
        private readonly uint _skillAnimationID;

        public CreateTerrainCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            var buildInfo = (CreateTerrainCommandBuildInfo)commandBuildInfo;
            _cardInfo = buildInfo.CardInfo;
            _skillAnimationID = buildInfo.SkillAnimationID;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var fieldArea = _battleTargetInfo.GetSingleTargetFieldArea();
            // The terrain goes to the side named by the cell, which may be the opponent of the
            // caster, and that user's id fills both user-id arguments of the new card.
            var user = _battleInfo.GetUserByUserId(fieldArea.TargetSideUserId);
            uint fieldIndex = fieldArea.GetSingleFieldIndex();
            // The sequential id is drawn from the counter of the target side's user.
            var terrain = UserCard.CreateByCardInfo(user.UserId, _battleInfo.GetSequentialCardID(user.UserId), _cardInfo, user.UserId, fieldIndex, _battleInfo);
            user.DeployTerrain(terrain);

            var childQueue = new Queue<ILogicCommand>();
            // The triggers are collected after deployment, so the new terrain is already on the
            // field when they are checked.
            _battleInfo.GetAttackingSideUser().TriggerTerrainOnEnterBattleField(_battleInfo, terrain).ToList().ForEach(childQueue.Enqueue);
            _battleInfo.GetDefenderSideUser().TriggerTerrainOnEnterBattleField(_battleInfo, terrain).ToList().ForEach(childQueue.Enqueue);
            var resultData = new CreateTerrainCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo, _groupId, _cardInfo, _skillAnimationID);
            return new LogicCommandResultInfo(resultData, childQueue);
        }
    }

    public class CreateTerrainCommandResultData : LogicResultData
    {
        public CreateTerrainCommandResultData(string commandName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId, CardInfo cardInfo, uint skillAnimationID)
            : base(commandName, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            CardInfo = cardInfo;
            SkillAnimationID = skillAnimationID;
        }

        public CardInfo CardInfo { get; private set; }

        public uint SkillAnimationID { get; private set; }
    }
}

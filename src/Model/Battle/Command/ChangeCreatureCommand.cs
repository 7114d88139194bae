/*
 * Transforms one unit. _Execute reads the single target cell, looks up the unit its user has at
 * that field index, and hands that unit with the new card to the logic API. It then reports the
 * unit found at the same index after the change.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Turns the unit on the target cell into another card; an empty cell changes nothing.
    /// </summary>
    public class ChangeCreatureCommand : LogicCommandBase
    {
        private readonly CardInfo _changeCard;

        public ChangeCreatureCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _changeCard = ((ChangeCreatureCommandBuildInfo)commandBuildInfo).ChangeCard;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var fieldArea = _battleTargetInfo.GetSingleTargetFieldArea();
            var user = _battleInfo.GetUserByUserId(fieldArea.TargetSideUserId);
            var target = user.GetCreatureUserCardByFieldIndex(fieldArea.GetSingleFieldIndex());
            // A missing unit or a null replacement card ends the command before anything is
            // changed.
            if (target == null || _changeCard == null)
            {
                return new LogicCommandResultInfo(false);
            }
            _logicCommandAPI.TransformCreature(target, _changeCard);
            // The cell is read again so that the result carries the unit standing there after the
            // transform, not the reference taken before it.
            var changed = user.GetCreatureUserCardByFieldIndex(fieldArea.GetSingleFieldIndex());
            return new LogicCommandResultInfo(new ChangeCreatureCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo, _groupId, changed), true);
        }
    }

    public class ChangeCreatureCommandResultData : LogicResultData
    {
        public readonly UserCard changeCreatureTargetUserCard;

        public ChangeCreatureCommandResultData(string commandName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId, UserCard changeCreatureTargetUserCard)
            : base(commandName, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            this.changeCreatureTargetUserCard = changeCreatureTargetUserCard;
        }
    }
}

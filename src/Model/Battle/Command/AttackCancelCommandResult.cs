using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// An attack was cancelled because the defender died before it (to a pre-attack ability); the
    /// display layer returns the attacking card to its place.
    /// </summary>
    public class AttackCancelCommandResult : LogicResultData
    {
        public readonly UserCard AttackerUserCard;

        public AttackCancelCommandResult(string commandName, CommandSource commandSource, BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo, UserCard attackerUserCard)
            : base(commandName, commandSource, battleInfo, battleTargetInfo)
        {
            AttackerUserCard = attackerUserCard;
        }
    }
}

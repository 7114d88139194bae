using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Marks the start or the end of an attack for the display layer (tutorial triggers), with the
    /// attacking card as it stood once the attack logic had run.
    /// </summary>
    public class AttackTriggerCommandResult : LogicResultData
    {
        public readonly UserCard AttackerUserCard;

        public AttackTriggerCommandResult(string commandName, CommandSource commandSource, BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo, UserCard attackerUserCard)
            : base(commandName, commandSource, battleInfo, battleTargetInfo)
        {
            AttackerUserCard = attackerUserCard;
        }
    }
}

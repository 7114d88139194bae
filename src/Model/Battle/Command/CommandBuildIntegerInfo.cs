/*
 * CommandBuildInfo variant carrying an int array; it passes 0 as the base's fifth argument and
 * stores the parameters array by reference.
 */
namespace Mana.Model.Battle.Command
{
    public class CommandBuildIntegerInfo : CommandBuildInfo
    {
        public CommandBuildIntegerInfo(CommandSource commandSource, string commandName, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLog.BattleLogData battleLogData, int[] parameters)
            : base(commandSource, commandName, battleInfo, battleTargetInfo, 0, battleLogData)
        {
            Values = parameters;
        }


        public int[] Values;
    }
}

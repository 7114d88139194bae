/*
 * Carries a mana amount for a ChangeMana command. The value is an int, so it can be negative. Any
 * group id given, or 0 by default, is forwarded to the base.
 */
namespace Mana.Model.Battle.Command
{
    public class ChangeManaCommandBuildInfo : CommandBuildInfo
    {
        public ChangeManaCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLog.BattleLogData battleLogData, int value, uint groupId = 0)
            : base(commandSource, CommandType.ChangeMana.ToString(), battleInfo, battleTargetInfo, groupId, battleLogData)
        {
            DeltaMana = value;
        }

        /// <summary>
        /// 加算するマナの量
        /// </summary>
        public int DeltaMana { get; private set; }
    }
}

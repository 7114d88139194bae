/*
 * Records the guardian id and the awake turn count for an AwakeGuardian command, with group id
 * fixed at 0. The setters are protected, so only this class or a subclass can change these values
 * later.
 */
namespace Mana.Model.Battle.Command
{
    public class AwakeGuardianCommandBuildInfo : CommandBuildInfo
    {
        public AwakeGuardianCommandBuildInfo(CommandSource sourceData, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLog.BattleLogData battleLogData, uint awakeTurnCount, uint awakeGuardianId)
            : base(sourceData, CommandType.AwakeGuardian.ToString(), battleInfo, battleTargetInfo, 0, battleLogData)
        {
            AwakeTurnCount = awakeTurnCount;
            AwakeGuardianId = awakeGuardianId;
        }


        public uint AwakeTurnCount { get; protected set; }
        public uint AwakeGuardianId { get; protected set; }
    }
}

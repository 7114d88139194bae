/*
 * Build info for SetAwakeGuardianCount that carries the count to set and passes the log entry as
 * the parent.
 */
namespace Mana.Model.Battle.Command
{
	public class SetAwakeGuardianCountCommandBuildInfo : CommandBuildInfo
	{
		public SetAwakeGuardianCountCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLog.BattleLogData battleLogData, uint awakeGuardianCount)
			: base(commandSource, CommandType.SetAwakeGuardianCount.ToString(), battleInfo, battleTargetInfo, 0, battleLogData)
		{
			AwakeGuardianCount = awakeGuardianCount;
		}

		public uint AwakeGuardianCount { get; protected set; }
	}
}

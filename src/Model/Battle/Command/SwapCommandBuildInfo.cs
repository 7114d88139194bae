/*
 * Build info for the Swap command. It holds the second side of the swap in SwapTargetInfo and
 * passes the log entry as the parent.
 */
namespace Mana.Model.Battle.Command
{
	public class SwapCommandBuildInfo : CommandBuildInfo
	{
		public SwapCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleTargetInfo swapTargetInfo, BattleLog.BattleLogData battleLogData)
			: base(commandSource, CommandType.Swap.ToString(), battleInfo, battleTargetInfo, 0, battleLogData)
		{
			SwapTargetInfo = swapTargetInfo;
		}


		public BattleTargetInfo SwapTargetInfo { get; protected set; }
	}
}

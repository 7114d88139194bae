/*
 * Build info for the DrawCard command. It adds only ShouldIncrementSeqId, which defaults to true,
 * and its log entry becomes ParentBattleLogData.
 */
namespace Mana.Model.Battle.Command
{
	public class DrawCardCommandBuildInfo : CommandBuildInfo
	{
		public DrawCardCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, bool shouldIncrementSeqId = true, BattleLog.BattleLogData battleLogData = null)
			: base(commandSource, CommandType.DrawCard.ToString(), battleInfo, battleTargetInfo, 0, battleLogData)
		{
			ShouldIncrementSeqId = shouldIncrementSeqId;
		}

		public bool ShouldIncrementSeqId { get; private set; }
	}
}

using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// Returns the unit at the target cell to its owner's hand (ReturnCardToHand command).
	/// </summary>
	public class ReturnCardToHandCommandBuildInfo : CommandBuildInfo
	{
		public ReturnCardToHandCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData battleLogData = null, uint groupId = 0)
			: base(commandSource, CommandType.ReturnCardToHand.ToString(), battleInfo, battleTargetInfo, groupId, battleLogData)
		{
		}
	}
}

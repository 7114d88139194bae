using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// Turns the unit at the target cell into another card (ChangeCreature command).
	/// </summary>
	public class ChangeCreatureCommandBuildInfo : CommandBuildInfo
	{
		public ChangeCreatureCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId = 0, BattleLogData battleLogData = null, CardInfo changeCard = null, int lastWordType = 0)
			: base(commandSource, CommandType.ChangeCreature.ToString(), battleInfo, battleTargetInfo, groupId, battleLogData)
		{
			ChangeCard = changeCard;
		}

		/// <summary>
		/// The card the unit becomes.
		/// </summary>
		public CardInfo ChangeCard { get; private set; }
	}
}

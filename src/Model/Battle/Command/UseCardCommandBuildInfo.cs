/*
 * Build info for UseCard. It holds the card definition, its sequential id and a choice target, and
 * the drop target is the base target. It passes no group id or parent log entry.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	public class UseCardCommandBuildInfo : CommandBuildInfo
	{
		public UseCardCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo dropBattleTargetInfo, BattleTargetInfo choiceBattleTargetInfo, CardInfo cardInfo, uint sequantialCardId) : base(commandSource, CommandType.UseCard.ToString(), battleInfo, dropBattleTargetInfo)
		{
			SequentialCardId = sequantialCardId;
			CardInfo = cardInfo;
			ChoiceBattleTargetInfo = choiceBattleTargetInfo;
		}

		public uint SequentialCardId { get; private set; }
		public CardInfo CardInfo { get; private set; }
		public BattleTargetInfo ChoiceBattleTargetInfo { get; private set; }
	}
}

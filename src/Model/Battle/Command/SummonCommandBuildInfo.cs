/*
 * Build info for summoning one card. It holds the card definition, its sequential id and a choice
 * target, and the drop target is the base target. Here groupId has to be passed and has no
 * default.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	public class SummonCommandBuildInfo : CommandBuildInfo
	{
		public SummonCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo dropBattleTargetInfo, BattleTargetInfo choiceBattleTargetInfo, CardInfo cardInfo, uint sequentialCardId, uint groupId) : base(commandSource, CommandType.Summon.ToString(), battleInfo, dropBattleTargetInfo, groupId)
		{
			CardInfo = cardInfo;
			SequentialCardId = sequentialCardId;
			ChoiceBattleTargetInfo = choiceBattleTargetInfo;
		}

		public uint SequentialCardId { get; private set; }
		public CardInfo CardInfo { get; private set; }
		public BattleTargetInfo ChoiceBattleTargetInfo { get; private set; }
	}
}

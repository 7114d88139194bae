/*
 * Build info for PreUseCard that holds a card definition and its sequential card id. It passes no
 * choice target, group id or parent log entry.
 */
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class PreUseCardCommandBuildInfo : CommandBuildInfo
	{
		public PreUseCardCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, CardInfo cardInfo, uint sequantialCardId) : base(commandSource, CommandType.PreUseCard.ToString(), battleInfo, battleTargetInfo)
		{
			SequentialCardId = sequantialCardId;
			CardInfo = cardInfo;
		}

		public uint SequentialCardId { get; private set; }
		public CardInfo CardInfo { get; private set; }
	}
}

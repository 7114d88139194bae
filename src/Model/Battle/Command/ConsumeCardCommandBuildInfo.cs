/*
 * Names a card to consume for a ConsumeCard command, through its card info and its sequential id.
 * Group id is fixed at 0, and null is passed for both the parent log data and the follow-up
 * function.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    public class ConsumeCardCommandBuildInfo : CommandBuildInfo
    {
        public ConsumeCardCommandBuildInfo(
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            CardInfo cardInfo,
            uint sequantialCardId)
        :
            base(commandSource, CommandType.ConsumeCard.ToString(), battleInfo, battleTargetInfo, 0, null, null)
        {
            SequentialCardId = sequantialCardId;
            CardInfo = cardInfo;
        }

        public uint SequentialCardId { get; private set; }

        public CardInfo CardInfo { get; private set; }
    }
}

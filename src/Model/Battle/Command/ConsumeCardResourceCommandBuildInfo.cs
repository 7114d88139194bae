/*
 * Has the same inputs as the ConsumeCard build info: card info plus a sequential id, group id 0,
 * and null log data and follow-up. The only difference is the ConsumeCardResource command name it
 * passes to the base.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    public class ConsumeCardResourceCommandBuildInfo : CommandBuildInfo
    {
        public ConsumeCardResourceCommandBuildInfo(
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            CardInfo cardInfo,
            uint sequantialCardId)
        :
            base(commandSource, CommandType.ConsumeCardResource.ToString(), battleInfo, battleTargetInfo, 0, null, null)
        {
            SequentialCardId = sequantialCardId;
            CardInfo = cardInfo;
        }

        public uint SequentialCardId { get; private set; }

        public CardInfo CardInfo { get; private set; }
    }
}

/*
 * Holds one card to be added to the battle for a limited time. It passes the AddExternalCard
 * command name and group id 0 to the base, with no follow-up function.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    public class AddExternalCardCommandBuildInfo : CommandBuildInfo
    {
        public AddExternalCardCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData battleLogData, CardInfo cardInfo)
            : base(commandSource, CommandType.AddExternalCard.ToString(), battleInfo, battleTargetInfo, 0, battleLogData)
        {
            CardInfo = cardInfo;
        }


        /// <summary>
        /// 一時追加するカードの情報
        /// </summary>
        public CardInfo CardInfo { get; private set; }
    }
}

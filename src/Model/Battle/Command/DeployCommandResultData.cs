/*
 * Logic result for a deploy, carrying the placed card and whether it was a summon, both fixed at
 * construction.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    public class DeployCommandResultData : LogicResultData
    {
        public DeployCommandResultData(string name, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, UserCard userCard, bool isSummon, uint groupId) : base(name, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            DeployedUserCard = userCard;
            // When true, DeployEffectCommand plays the card's summon animation after placing it.
            IsSummon = isSummon;
        }

        /// <summary>
        /// 配置した/召喚したカード
        /// </summary>
        public UserCard DeployedUserCard
        {
            get; private set;
        }

        /// <summary>
        /// 召喚かどうか
        /// </summary>
        public bool IsSummon
        {
            get; private set;
        }
    }
}

/*
 * Holds the inputs for building a Deploy command. The base class gets the name from
 * CommandType.Deploy.ToString(), together with the source, battle, target, group and parent log
 * data. This class adds the card, its sequential id, the summon flag and a second target set for
 * placement choices, all fixed at construction.
 */
using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{
    using Card;

    /// <summary>
    /// デプロイコマンド生成に必要な情報
    /// </summary>
    public class DeployCommandBuildInfo : CommandBuildInfo
    {
        public DeployCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleTargetInfo choiceBattleTargetInfo, BattleLogData parentBattleLogData, CardInfo cardInfo, uint sequentialCardId, uint groupId, bool isSummon) :
            base(commandSource, CommandType.Deploy.ToString(), battleInfo, battleTargetInfo, groupId, parentBattleLogData)
        {
            CardInfo = cardInfo;
            SequentialCardId = sequentialCardId;
            IsSummon = isSummon;
            // This target set is kept apart from battleTargetInfo, which goes to the base class.
            ChoiceBattleTargetInfo = choiceBattleTargetInfo;
        }

        /// <summary>
        /// 通し番号のカードID
        /// </summary>
        public uint SequentialCardId
        {
            get; private set;
        }

        /// <summary>
        /// Cardの情報
        /// </summary>
        public CardInfo CardInfo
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

        /// <summary>
        /// 配置の場の選択肢に設定する対象
        /// </summary>
        public BattleTargetInfo ChoiceBattleTargetInfo
        {
            get; private set;
        }

    }
}

/*
 * Adds copies of the cards that belong to the units that fired the trigger, reading those cards
 * from the additional skill parameter instead of from the target selection. For each such card it
 * queues the configured number of external-card additions, built through LogicCommandFactory. All
 * of them use the sub-skill's own target info. They are returned with result data whose value is
 * the copy count.
 */
using Mana.Model.Battle.Command;
using Config = Mana.Model.Config;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{

    /// <summary>
    /// トリガーを引いたユニットの能力により、拡張カードを追加するスキルコマンド。
    /// </summary>
    public class AddExCardByTriggerUnitSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Argument position of the number of copies queued for each triggering card.
        /// </summary>
        private const int _ADD_EX_CARD_NUM_INDEX = 0;
        public AddExCardByTriggerUnitSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var addExCardNum = this._subSkill.argList[_ADD_EX_CARD_NUM_INDEX];

            var nextQueue = new Queue<ILogicCommand>();
            // TriggerのBattleSkillParameterからトリガーを引いたユニットのカードを得る
            var userCards = this._additionalSkillParameter != null ?
                this._additionalSkillParameter.GetTriggerUserCards() :
                new Card.UserCard[0];
            // With no additional parameter the empty array makes this loop skip, so nothing is
            // queued but the result still reports the copy count.
            for (int userIndex = 0, userLength = userCards.Length; userIndex < userLength; ++userIndex)
            {
                var userCard = userCards[userIndex];
                // Example: two triggering cards with a count of 2 queue 4 additions, two built
                // from each card's info.
                for (int addCount = 0; addCount < addExCardNum; ++addCount)
                {
                    // Unlike the target-unit variant, the sub-skill's target info is passed
                    // through unchanged, so the additions use that selection as their target.
                    var commandBuildInfo = new AddExternalCardCommandBuildInfo
                    (
                        commandSource: this._commandSource,
                        battleInfo: this._battleInfo,
                        battleTargetInfo: this._subSkillTargetInfo,
                        battleLogData: this._battleLogData,                        
                        cardInfo: userCard.CardInfo
                    );

                    nextQueue.Enqueue(
                        LogicCommandFactory.Build(commandBuildInfo)
                    );
                }
            }

            var skill = this._subSkill;
            var commandSource = this._commandSource;
            BattleInfo battleInfo = this._battleInfo;
            var subSkillTargetInfo = this._subSkillTargetInfo;
            var skillType = skill.skillType;
            int value = (int)addExCardNum;
            var logicResultData = new SubSkillLogicResultData(
                commandSource: commandSource,
                battleInfo: battleInfo,
                subSkill: skill,
                targetValueSet: new TargetValueSet(subSkillTargetInfo, skillType, value, 0, 0, false, false),
                uiInfo: null,
                seId: 0,
                battleLogData: this._battleLogData
            );

            return new LogicCommandResultInfo(logicResultData, nextQueue);
        }
    }
}

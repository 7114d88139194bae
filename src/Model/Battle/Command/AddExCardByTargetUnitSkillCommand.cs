/*
 * Queues one external-card addition per requested copy of each targeted card, and hands every copy
 * to the skill's acting user. The copy count comes from the sub-skill arguments. The targeted
 * cards come from the target helper. Each follow-up command is built through LogicCommandFactory
 * and returned in the result's queue instead of being run here. The result data records the copy
 * count as its value.
 */
using System.Collections.Generic;
using Mana.Model.Battle;
using Mana.Model.Card;
using Config = Mana.Model.Config;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 対象ユニットの能力により拡張カードを追加するスキルコマンド。
    /// </summary>
    public class AddExCardByTargetUnitSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Position in the sub-skill argument list that holds how many copies to add for each
        /// target.
        /// </summary>
        private const int       _ADD_EX_CARD_NUM_INDEX = 0;

        public AddExCardByTargetUnitSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // Read once and reused for every target. With 2 targets and a count of 3, the loops
            // queue 6 commands; a count of zero or less queues none.
            var addExCardNum = this._subSkill.argList[_ADD_EX_CARD_NUM_INDEX];

            var nextQueue = new Queue<ILogicCommand>();

            var targetInfo = new BattleTargetInfoHelper(this._battleInfo, this._subSkillTargetInfo);
            var multiUserCard = targetInfo.GetMultiLifeModelWithoutTerrain();
            // Both ids are the acting user, so every queued addition goes to the skill's own side
            // rather than to the targeted card's owner.
            var battleTargetInfo = new BattleTargetInfo(
                this._subSkillTargetInfo.ActionUserId, 
                this._subSkillTargetInfo.ActionUserId
            );

            for (int targetIndex = 0, targetCount = multiUserCard.Count; targetIndex < targetCount; ++targetIndex)
            {
                // The cast requires every model returned by the helper to be a UserCard.
                var userCard = (UserCard)multiUserCard[targetIndex];

                for (int addCount = 0; addCount < addExCardNum; ++addCount)
                {
                    var commandBuildInfo = new AddExternalCardCommandBuildInfo
                    (
                        commandSource: this._commandSource,
                        battleInfo: this._battleInfo,
                        battleTargetInfo: battleTargetInfo,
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
            // The reported value is the per-target count, not the total number of queued commands.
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

/*
 * Transforms the creature that owns the skill into a randomly chosen creature from the target
 * field areas. It first asserts that the source card is a creature. It returns a result marked
 * false when that card is no longer on its owner's field, or when the targeted slots hold no
 * creature. Otherwise it queues one change-creature command aimed at the source card and returns
 * the result without breaking the command stack.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.Battle.Command;
using Config = Mana.Model.Config;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// スキルを発動しているユニットを、対象のユニットからランダムに選んだユニットに変身させるスキルコマンド。
    /// </summary>
    public class ChangeCreatureByTargetSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>コンストラクター</summary>
        public ChangeCreatureByTargetSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // Only creature cards can own this skill; any other source card type fails here.
            MANA_ASSERT.Assert(
                this._commandSource.userCard.CardInfo.IsCreature(),
                Config.ErrorCode.UNEXPECTED_VALUE,
                "スキルを発動しているカードタイプがユニットではありません。"
            );

            // バトル場にスキルを発動したユニットが存在しない場合
            var user = this._battleInfo.GetUserByUserId(this._commandSource.userId);
            // A false result is returned with neither result data nor follow-up commands.
            if (!user.IsExistCreatureUserCard(this._commandSource.userCard))
            {
                return new LogicCommandResultInfo(false);
            }

            var targetUserCardList = new List<UserCard>();
            // Collects creature cards from every targeted field index on every targeted side,
            // skipping empty slots, so the chosen creature may come from either side.
            this._subSkillTargetInfo.TargetFieldAreas.ToList().ForEach(targetFieldArea => {
                var targetUser = this._battleInfo.GetUserByUserId(targetFieldArea.TargetSideUserId);
                targetFieldArea.FieldIndexes.ToList().ForEach(targetFieldIndex => {
                    var targetCard = targetUser.GetCreatureUserCardByFieldIndex(targetFieldIndex);
                    if (targetCard != null)
                    {
                        targetUserCardList.Add(targetCard);
                    }
                });
            });
            // 変身対象のユニットが存在しない場合
            if (targetUserCardList.Count == 0)
            {
                return new LogicCommandResultInfo(false);
            }

            var nextQueue = new Queue<ILogicCommand>();

            // 変身先のユニットをランダムに選ぶ
            var targetIndex = this._battleInfo.InternalRandom.Next(0, targetUserCardList.Count);
            // The upper bound is the list count, as in the other skills where the maximum is
            // raised by one to be included, so with 3 collected cards the index is 0, 1 or 2. The
            // command targets the source card itself and receives only the chosen card's CardInfo.
            var commandBuildInfo = new ChangeCreatureCommandBuildInfo(
                commandSource: this._commandSource,
                battleInfo: this._battleInfo,
                battleTargetInfo: new BattleTargetInfo(this._subSkillTargetInfo.ActionUserId, this._commandSource.userCard),
                lastWordType: 0,
                battleLogData: this._battleLogData,
                changeCard: targetUserCardList[targetIndex].CardInfo
            );

            nextQueue.Enqueue(
                LogicCommandFactory.Build(commandBuildInfo)
            );

            var skill = this._subSkill;
            var commandSource = this._commandSource;
            BattleInfo battleInfo = this._battleInfo;
            var subSkillTargetInfo = this._subSkillTargetInfo;
            var skillType = skill.skillType;
            const int value = 0;
            var logicResultData = new SubSkillLogicResultData(
                commandSource: commandSource,
                battleInfo: battleInfo,
                subSkill: skill,
                targetValueSet: new TargetValueSet(subSkillTargetInfo, skillType, value, 0, 0, false, false),
                uiInfo: null,
                seId: 0,
                battleLogData: this._battleLogData
            );

            // Returned with isBreakStack set to false, unlike the other skills here, which use the
            // two-argument form.
            return new LogicCommandResultInfo(logicResultData, nextQueue, isBreakStack: false);
        }
    }
}

/*
 * Restores mana to the acting user equal to the number of terrain cards with a configured card
 * status id on the targeted users' sides. Unlike the element-based variant, matching is by exact
 * CardStatusId and the argument is not validated. The count is summed per user in the iterator
 * callback and queued as one mana change when positive. The result data reports zero.
 */
using Config = Mana.Model.Config;
using Mana.Model.Card;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 対象プレイヤーの場にある指定された地形の数だけ、マナを回復するスキルコマンド。
    /// </summary>
    public class AddManaByTerrainNumSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Argument position of the CardStatusId that terrains must match.
        /// </summary>
        private const int _ADD_TERRAIN_ID_INDEX = 0;
        /// <summary>コンストラクター</summary>
        public AddManaByTerrainNumSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var cardStatusId = (uint)this._subSkill.argList[_ADD_TERRAIN_ID_INDEX];

            var nextQueue = new Queue<ILogicCommand>();

            var addMana = 0;
            var iterator = new BattleTargetInfoIterator(this._battleInfo);
            iterator.ForEachBattleUser(this._subSkillTargetInfo, battleUser =>
            {
                // The terrain cards are copied into a new list so FindAll can filter them, and
                // only the number of matches is used. Example: two matching terrains on each of
                // two targeted users add 4.
                addMana += new List<UserCard>(battleUser.GetTerrainUserCards()).FindAll(userCard => userCard.CardInfo.CardStatusId == cardStatusId).Count;                
            });

            // A total of zero leaves the follow-up queue empty.
            if (addMana > 0)
            {
                var commandBuildInfo = new ChangeManaCommandBuildInfo
                (
                    commandSource: this._commandSource,
                    battleInfo: this._battleInfo,
                    battleTargetInfo: new BattleTargetInfo(this._subSkillTargetInfo.ActionUserId, this._subSkillTargetInfo.ActionUserId),
                    battleLogData: this._battleLogData,                    
                    value: addMana
                );
                
                nextQueue.Enqueue(
                    LogicCommandFactory.Build(commandBuildInfo)
                );
            }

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

            return new LogicCommandResultInfo(logicResultData, nextQueue);
        }
    }
}

/*
 * Counts the terrain cards whose element matches the configured element across every targeted
 * user, and restores that many mana to the acting user. The element comes from the first argument
 * and is asserted to be a defined ElementType before use. The total is gathered in the iterator
 * callback. A single mana change is queued through LogicCommandFactory only when the total is
 * positive, and the result data reports zero.
 */
using Config = Mana.Model.Config;
using Mana.Model.Card;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 対象プレイヤーの場にある指定エレメントの地形の数だけ、マナを回復するスキルコマンド。
    /// </summary>
    public class AddManaByTerrainElementNumSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Argument position of the element whose terrains are counted.
        /// </summary>
        private const int _ADD_TERRAIN_ELEMENT_ID_INDEX = 0;
        /// <summary>コンストラクター</summary>
        public AddManaByTerrainElementNumSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var addTerrainElement = (uint)this._subSkill.argList[_ADD_TERRAIN_ELEMENT_ID_INDEX];
            // Rejects numbers that don't name an ElementType member.
            MANA_ASSERT.Assert(
                Enum.IsDefined(typeof(ElementType), (ElementType)addTerrainElement), 
                Config.ErrorCode.INVALID_PARAMETERS, "Not implemented ElementType:" + addTerrainElement
            );
            var targetElementType = (ElementType)addTerrainElement;

            var nextQueue = new Queue<ILogicCommand>();

            var addMana = 0;
            var iterator = new BattleTargetInfoIterator(this._battleInfo);
            iterator.ForEachBattleUser(this._subSkillTargetInfo, battleUser =>
            {
                // Each targeted user adds its own matching count. Example: one user with 2
                // matching terrains and another with 1 gives 3 mana, all of it to the acting user
                // rather than to the terrains' owners.
                addMana += battleUser.GetTerrainUserCards().Count(userCard => userCard.CardInfo.ElementType == targetElementType);
            });

            // With no matching terrain, no mana change is queued.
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

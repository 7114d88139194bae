/*
 * Rolls one mana amount between two configured bounds and restores it to every targeted user. The
 * roll uses the battle's internal random source once, before the iterator runs, so all targeted
 * users receive the same amount. Each user gets its own mana change, built through
 * LogicCommandFactory and queued for later execution. The result data reports the rolled amount.
 */
using System.Collections.Generic;
using Mana.Model.Battle.Command;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// プレイヤーのマナを回復するスキルコマンド。
    /// </summary>
    public class AddManaSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Argument positions of the lower and upper bounds of the roll.
        /// </summary>
        private const int _ADD_MANA_MIN_INDEX = 0;
        private const int _ADD_MANA_MAX_INDEX = 1;
        /// <summary>コンストラクター</summary>
        public AddManaSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // Example: bounds 1 and 3 yield 1, 2 or 3, and equal bounds always yield that value.
            var addMana = this._battleInfo.InternalRandom.Next(
                this._subSkill.argList[_ADD_MANA_MIN_INDEX],
                this._subSkill.argList[_ADD_MANA_MAX_INDEX] + 1  // 最大値を含む
            );

            var nextQueue = new Queue<ILogicCommand>();

            var iterator = new BattleTargetInfoIterator(this._battleInfo);
            // Unlike the parameter-based mana skills, a command is queued for each targeted user
            // even when the roll is zero, and each user receives the mana on its own side.
            iterator.ForEachBattleUser(this._subSkillTargetInfo, battleUser =>
            {
                var commandBuildInfo = new ChangeManaCommandBuildInfo
                (
                    commandSource: this._commandSource,
                    battleInfo: this._battleInfo,
                    battleTargetInfo: new BattleTargetInfo(this._subSkillTargetInfo.ActionUserId, battleUser.UserId),
                    battleLogData: this._battleLogData,                    
                    value: addMana
                );
                
                nextQueue.Enqueue(
                    LogicCommandFactory.Build(commandBuildInfo)
                );
            });

            var skill = this._subSkill;
            var commandSource = this._commandSource;
            BattleInfo battleInfo = this._battleInfo;
            var subSkillTargetInfo = this._subSkillTargetInfo;
            var skillType = skill.skillType;
            int value = addMana;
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

/*
 * Rolls one amount between two configured bounds and raises each targeted user's maximum mana by
 * it. The roll happens once before the iterator, so every targeted user gets the same increase.
 * Each user gets an AddMaxMana command built from a generic integer build info, where the command
 * name selects the command type. These commands are queued for later execution, and the result
 * data reports the rolled amount.
 */
using Config = Mana.Model.Config;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 対象ユーザーの最大マナを増加するスキルコマンド。
    /// </summary>
    public class AddMaxManaSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Argument positions of the lower and upper bounds of the roll, both of which can be
        /// rolled.
        /// </summary>
        private const int _ADD_MANA_MIN_INDEX = 0;
        private const int _ADD_MANA_MAX_INDEX = 1;
        public AddMaxManaSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var nextQueue = new Queue<ILogicCommand>();

            // Example: bounds 2 and 2 always give 2; bounds 0 and 1 can give 0, which is still
            // queued for each user.
            var addMana = this._battleInfo.InternalRandom.Next(
                this._subSkill.argList[_ADD_MANA_MIN_INDEX],
                this._subSkill.argList[_ADD_MANA_MAX_INDEX] + 1  // 最大値を含む
            );

            var iterator = new BattleTargetInfoIterator(this._battleInfo);
            iterator.ForEachBattleUser(this._subSkillTargetInfo, battleUser =>
            {
                // The command is identified by the name string of CommandType.AddMaxMana, and the
                // amount travels as the single element of the parameters array.
                var commandBuildInfo = new CommandBuildIntegerInfo
                (
                    commandSource: this._commandSource,

                    commandName: CommandType.AddMaxMana.ToString(),

                    battleInfo: this._battleInfo,
                    battleTargetInfo: new BattleTargetInfo(this._subSkillTargetInfo.ActionUserId, battleUser.UserId),
                    battleLogData: this._battleLogData,
                    parameters: new[]{ addMana }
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
            var value = addMana;
            var targetValueSet = new TargetValueSet(subSkillTargetInfo, skillType, value, 0, 0, false, false);
            var logicResultData = new SubSkillLogicResultData(
                commandSource: commandSource,
                battleInfo: battleInfo,
                subSkill: skill,
                targetValueSet: targetValueSet,
                uiInfo: null,
                seId: 0,
                battleLogData: this._battleLogData
            );

            return new LogicCommandResultInfo(logicResultData, nextQueue);
        }
    }
}

/*
 * Queues a single guardian awakening for the sub-skill's targets, passing the configured turn
 * count and guardian id through to the awakening command. The follow-up is built with a system
 * command source for the calling user instead of the skill's own source. The result data still
 * reports the skill's source, with a value of zero.
 */
using System.Collections.Generic;
using Mana.Model.Battle.Command;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 対象ユーザーのガーディアンを覚醒させるスキルコマンド。
    /// </summary>
    public class AwakeGuardianSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Public argument position of the awakening turn count; the guardian id follows at
        /// position 1.
        /// </summary>
        public const int AWAKE_TURN_COUNT_INDEX = 0;
        private const int _AWAKE_GUARDIAN_ID_INDEX = 1;
        public AwakeGuardianSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var nextQueue = new Queue<ILogicCommand>();

            var turnCount = (uint)this._subSkill.argList[AWAKE_TURN_COUNT_INDEX];
            var awakeGuardianId = (uint)this._subSkill.argList[_AWAKE_GUARDIAN_ID_INDEX];

            // One command covers the whole target selection, however many users it names.
            var commandBuildInfo = new AwakeGuardianCommandBuildInfo(
                sourceData: CommandSource.BuildSystemCommandSource(this._callerUserId),
                battleInfo: this._battleInfo,
                battleTargetInfo: this._subSkillTargetInfo,
                battleLogData: this._battleLogData,
                awakeTurnCount: turnCount,
                awakeGuardianId: awakeGuardianId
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

            return new LogicCommandResultInfo(logicResultData, nextQueue);
        }
    }
}

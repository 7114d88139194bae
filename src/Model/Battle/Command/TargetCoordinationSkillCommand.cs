/*
 * A sub-skill that launches other skills against targets tied to this one. argList[0] selects the
 * coordination type. Each later non-zero entry is a skill id, which becomes a queued
 * SkillLogicCommand. With Each, every follow-up gets null target info. With SameOne, every
 * follow-up shares this sub-skill's own resolved target info, and the master target type must
 * yield a single target. The returned result data records only this sub-skill with zero values,
 * and the real effects come from the queued commands.
 */
using Mana.Model.Battle.Command.FollowingSkillAdditionalInfo;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// ターゲットを、他のスキルIDのターゲットに連動して設定するスキルコマンド。
    /// <para>他スキルIDについては、<see cref="SkillLogicCommand"/>を作ることで実装。</para>
    /// <para>当コマンドを使用する場合、<see cref="SkillTarget"/>マスタには対象"まで"のデータを、skill_sub.csvにこのスキルのスキルIDを、
    /// それぞれ正しく入力すること。"連動して設定"部分はこのクラスで実装するため、設計者は入力を行わないこと。</para>
    /// </summary>
    public class TargetCoordinationSkillCommand : SubSkillLogicCommandBase
    {

        private const int _TARGET_COORDINATION_TYPE_INDEX = 0;
        private const int _SKILL_ID_START_INDEX = 1;

        public TargetCoordinationSkillCommand(CommandBuildInfo commandBuildInfo) : base((SubSkillCommandBuildInfo)commandBuildInfo, true) { }

        protected override LogicCommandResultInfo _Execute()
        {
            // Read as an int and checked against TargetCoordinationType before the cast, so an
            // unknown number fails the assertion.
            int argTargetCoordinationTypeIndex = _subSkill.argList[_TARGET_COORDINATION_TYPE_INDEX];
            MANA_ASSERT.Assert(System.Enum.IsDefined(typeof(TargetCoordinationType), (TargetCoordinationType)argTargetCoordinationTypeIndex),
                       Config.ErrorCode.INVALID_PARAMETERS, "Not implemented TargetCoordinationType:" + argTargetCoordinationTypeIndex);
            TargetCoordinationType targetCoordinationType = (TargetCoordinationType)argTargetCoordinationTypeIndex;

            BattleTargetInfo newBattleTargetInfo = null;
            switch (targetCoordinationType)
            {
                // Leaves newBattleTargetInfo null, so every follow-up command is built without
                // target info.
                case TargetCoordinationType.Each:
                    //do nothing
                    break;
                case TargetCoordinationType.SameOne:
                    Mana.Model.MasterData.SkillTargetModel skillTarget = Mana.Model.Battle.Skill.SkillTargetFactory.SkillTargetRepository.GetByType(_subSkill.targetType);
                    // SameOne hands the same target info object to every follow-up. The target
                    // type must therefore be One or RandomOne, so that exactly one already-chosen
                    // target is shared.
                    MANA_ASSERT.Assert(skillTarget.Num == Mana.Model.Battle.Skill.SkillTargetNumType.One ||
                                       skillTarget.Num == Mana.Model.Battle.Skill.SkillTargetNumType.RandomOne,
                                       Config.ErrorCode.INVALID_PARAMETERS, string.Format("Arg1 に SameOne を指定した場合は、TargetType の対象数が One もしくは RandomOne の TargetType を設定する必要があります。（現在の TargetType: {0}, 対象数: {1}）", _subSkill.targetType.ToString(), skillTarget.Num.ToString()));
                    newBattleTargetInfo = _subSkillTargetInfo;
                    break;
                default:
                    MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "Not implemented TargetCoordinationType:" + targetCoordinationType);
                    break;
            }

            Queue<ILogicCommand> logicCommandQueue = new Queue<ILogicCommand>();
            // Starts after the type argument and skips zero ids. For example, argList [type, 120,
            // 0, 130] queues commands for skills 120 and 130, in that order.
            for (int i = _SKILL_ID_START_INDEX; i < _subSkill.argList.Count; i++)
            {
                uint argSkillId = (uint)_subSkill.argList[i];
                if (argSkillId == 0)
                {
                    continue;
                }
                logicCommandQueue.Enqueue(new SkillLogicCommand(
                    new SkillCommandBuildInfo(_commandSource, _battleInfo, newBattleTargetInfo, argSkillId, 0, (FollowingSkillAdditionalInfoBase)null, _additionalSkillParameter))
                    );
            }

            Battle.BattleLog.BattleLogData modifiedLogData = _battleLogData;

            // All values are zero or false because this command itself applies nothing. The queued
            // skills do the work.
            SubSkillLogicResultData resultData = new SubSkillLogicResultData(
                _commandSource, _battleInfo, _subSkill, new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType, 0, 0, 0, false, false), null, 0, modifiedLogData);
            return new LogicCommandResultInfo(resultData, logicCommandQueue, false);
        }
    }
}

/*
 * Turns a skill, or one sub-skill, into logic commands ready to run. The skill overload builds one
 * command per sub-skill, in list order, into a queue. The sub-skill overload picks that
 * sub-skill's target info and hands a build info to LogicCommandFactory, which builds the command.
 */
using System.Collections.Generic;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using UnityEngine;
using Mana.Model.Battle.Command.FollowingSkillAdditionalInfo;

namespace Mana.Model.Battle.Command
{
    public class SubSkillLogicCommandFactory
    {
        /// <summary>
        /// Holds no state; both Build methods are static.
        /// </summary>
        public SubSkillLogicCommandFactory()
        {
        }

        public static Queue<ILogicCommand> Build(
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo dropBattleTargetInfo,
            BattleSkill skill,
            uint groupId = 0,
            FollowingSkillAdditionalInfoBase followingSkillAdditionalInfo = null,
            AdditionalSkillParameter additionalSkillParameter = null)
        {
            // Every sub-skill gets the same source, drop target, group id and extra info; a skill
            // with no sub-skills yields an empty queue.
            Queue<ILogicCommand> commandQueue = new Queue<ILogicCommand>();

            skill.subSkillList.ForEach(subSkill => {
                ILogicCommand command = Build(
                    commandSource,
                    battleInfo,
                    dropBattleTargetInfo,
                    subSkill,
                    groupId,
                    followingSkillAdditionalInfo,
                    additionalSkillParameter);
                commandQueue.Enqueue(command);
            });
            return commandQueue;
        }

        public static ILogicCommand Build(
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo dropBattleTargetInfo,
            SubSkill subSkill,
            uint groupId = 0,
            FollowingSkillAdditionalInfoBase followingSkillAdditionalInfo = null,
            AdditionalSkillParameter additionalSkillParameter = null)
        {
            // A skill type value with no matching SkillType member throws before any target work
            // is done.
            if (!global::System.Enum.IsDefined(typeof(SkillType), subSkill.skillType))
            {
                throw new global::System.NotImplementedException("SkillType = " + subSkill.skillType);
            }

            BattleTargetInfo battleTargetInfo;

            SkillTarget skillTarget = SkillTargetFactory.Build(subSkill.targetType);

            // Targets are chosen in a fixed order: a stored player choice for choice targets, then
            // the trigger's target for trigger targets, and otherwise the target the card was
            // dropped on. Each of the first two cases needs the extra parameter to carry that
            // data; otherwise the next case applies.
            if (skillTarget.IsChoice() && additionalSkillParameter != null && additionalSkillParameter.HasChoiceBattleTargetInfo())
            {
                battleTargetInfo = additionalSkillParameter.GetChoiceBattleTargetInfo();
            }
            else if (skillTarget.IsTriggerTarget() && additionalSkillParameter != null && additionalSkillParameter.HasTriggerTargetTimingInfo())
            {
                // トリガー発動の場合
                battleTargetInfo = additionalSkillParameter.GetTriggerTargetBattleTargetInfo(commandSource.userId);
            }
            else
            {
                battleTargetInfo = dropBattleTargetInfo;
            }

            SubSkillCommandBuildInfo commandBuildInfo = new SubSkillCommandBuildInfo(
                commandSource,
                battleInfo,
                battleTargetInfo,
                subSkill,
                groupId,
                followingSkillAdditionalInfo,
                additionalSkillParameter);

            return LogicCommandFactory.Build(commandBuildInfo);
        }
    }
}

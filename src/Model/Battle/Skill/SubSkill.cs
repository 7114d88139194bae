/*
 * Holds one effect slot of a skill: its effect type, animations, six integer arguments, and target
 * and continuity kinds. It also carries the timing, condition and aura values passed in from the
 * owning skill, so each slot can be handled without its parent.
 */
using System.Collections.Generic;

namespace Mana.Model.Battle.Skill
{
    public class SubSkill
    {
        public readonly SkillType skillType;
        public readonly uint animationID;
        public readonly uint statusAnimationID;
        public readonly uint preActivatePassiveAbilityAnimationID;
        public readonly uint auraAnimationID;
        /// <summary>
        /// Always six entries, in the order the slot's arguments A to F were passed.
        /// </summary>
        public readonly List<int> argList;
        public readonly SkillTargetType targetType;
        public readonly ContinuousType continuousType;
        public readonly TimingType timingType;
        /// <summary>
        /// May be the same list instance as the owning skill's and its sibling slots'.
        /// </summary>
        public readonly List<int> timingArgList;
        public readonly ConditionType conditionType;
        public readonly List<int> conditionArgList;

        public SubSkill(
            SkillType skillType,
            uint animationID,
            uint statusAnimationID,
            uint preActivatePassiveAbilityAnimationID,
            int skillArg1,
            int skillArg2,
            int skillArg3,
            int skillArg4,
            int skillArg5,
            int skillArg6,
            SkillTargetType targetType,
            ContinuousType continuousType,
            TimingType timingType,
            List<int> timingArgList,
            ConditionType conditionType,
            List<int> conditionArgList,
            uint auraAnimationID)
        {
            this.skillType = skillType;
            this.animationID = animationID;
            this.statusAnimationID = statusAnimationID;
            this.preActivatePassiveAbilityAnimationID = preActivatePassiveAbilityAnimationID;
            this.argList = new List<int>() { skillArg1, skillArg2, skillArg3, skillArg4, skillArg5, skillArg6 };
            this.targetType = targetType;
            this.continuousType = continuousType;
            this.timingType = timingType;
            this.timingArgList = timingArgList;
            this.conditionType = conditionType;
            this.conditionArgList = conditionArgList;
            this.auraAnimationID = auraAnimationID;
        }

        /// <summary>
        /// Zero means the slot has no such animation. The other HasValid checks apply the same rule
        /// to their own IDs.
        /// </summary>
        public bool HasValidAnimationID()
        {
            return animationID != 0;
        }

        public bool HasValidAuraAnimationID()
        {
            return auraAnimationID != 0;
        }

        public bool HasValidStatusAnimationID()
        {
            return statusAnimationID != 0;
        }

        public bool HasValidPreActivatePassiveAbilityAnimationID()
        {
            return preActivatePassiveAbilityAnimationID != 0;
        }
    }
}

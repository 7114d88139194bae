/*
 * Holds one skill master row and turns its two comma-separated argument strings into int lists on
 * demand. The constructor copies every argument unchanged. The three sub-skill groups share one
 * layout: type, three animation ids, arguments A to F, target type and continuous type.
 * TimingArgList and ConditionArgList each parse their string through _ParseArgs on first read and
 * keep the list in a private field. That cache never goes stale, because the source strings have
 * private setters and change only in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Skill;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Skill master row with its text: timing and activation condition shared by up to three sub-skills,
    /// each with its type, animations, six arguments, target and duration.
    /// </summary>
    public class SkillModel
    {
        public SkillModel()
        {
        }

        /// <summary>
        /// Each of the three sub-skill groups takes twelve arguments in the same order. A group
        /// shifted by one position still compiles, and same-typed neighbours, such as the six ints
        /// or the three uint animation ids, swap silently.
        /// </summary>
        public SkillModel(uint id, TimingType timingType, string timingArgs, ConditionType conditionType, string conditionArgs, uint auraAnimationID, SkillType skillType1, uint skillType1AnimationID, uint skillType1StatusAnimationID, uint skillType1PreActivatePassiveAbilityAnimationID, int skillArg1A, int skillArg1B, int skillArg1C, int skillArg1D, int skillArg1E, int skillArg1F, SkillTargetType targetType1, ContinuousType continuousType1, SkillType skillType2, uint skillType2AnimationID, uint skillType2StatusAnimationID, uint skillType2PreActivatePassiveAbilityAnimationID, int skillArg2A, int skillArg2B, int skillArg2C, int skillArg2D, int skillArg2E, int skillArg2F, SkillTargetType targetType2, ContinuousType continuousType2, SkillType skillType3, uint skillType3AnimationID, uint skillType3StatusAnimationID, uint skillType3PreActivatePassiveAbilityAnimationID, int skillArg3A, int skillArg3B, int skillArg3C, int skillArg3D, int skillArg3E, int skillArg3F, SkillTargetType targetType3, ContinuousType continuousType3, string description)
        {
            ID = id;
            TimingType = timingType;
            TimingArgs = timingArgs;
            ConditionType = conditionType;
            ConditionArgs = conditionArgs;
            AuraAnimationID = auraAnimationID;
            SkillType1 = skillType1;
            SkillType1AnimationID = skillType1AnimationID;
            SkillType1StatusAnimationID = skillType1StatusAnimationID;
            SkillType1PreActivatePassiveAbilityAnimationID = skillType1PreActivatePassiveAbilityAnimationID;
            SkillArg1A = skillArg1A;
            SkillArg1B = skillArg1B;
            SkillArg1C = skillArg1C;
            SkillArg1D = skillArg1D;
            SkillArg1E = skillArg1E;
            SkillArg1F = skillArg1F;
            TargetType1 = targetType1;
            ContinuousType1 = continuousType1;
            SkillType2 = skillType2;
            SkillType2AnimationID = skillType2AnimationID;
            SkillType2StatusAnimationID = skillType2StatusAnimationID;
            SkillType2PreActivatePassiveAbilityAnimationID = skillType2PreActivatePassiveAbilityAnimationID;
            SkillArg2A = skillArg2A;
            SkillArg2B = skillArg2B;
            SkillArg2C = skillArg2C;
            SkillArg2D = skillArg2D;
            SkillArg2E = skillArg2E;
            SkillArg2F = skillArg2F;
            TargetType2 = targetType2;
            ContinuousType2 = continuousType2;
            SkillType3 = skillType3;
            SkillType3AnimationID = skillType3AnimationID;
            SkillType3StatusAnimationID = skillType3StatusAnimationID;
            SkillType3PreActivatePassiveAbilityAnimationID = skillType3PreActivatePassiveAbilityAnimationID;
            SkillArg3A = skillArg3A;
            SkillArg3B = skillArg3B;
            SkillArg3C = skillArg3C;
            SkillArg3D = skillArg3D;
            SkillArg3E = skillArg3E;
            SkillArg3F = skillArg3F;
            TargetType3 = targetType3;
            ContinuousType3 = continuousType3;
            Description = description;
        }

        public uint ID { get; private set; }

        public TimingType TimingType { get; private set; }

        public string TimingArgs { get; private set; }

        public ConditionType ConditionType { get; private set; }

        public string ConditionArgs { get; private set; }

        public uint AuraAnimationID { get; private set; }

        /// <summary>
        /// Sub-skill 1; SkillType2 and SkillType3 below follow the same layout, and this class
        /// never checks whether a sub-skill is filled in.
        /// </summary>
        public SkillType SkillType1 { get; private set; }

        public uint SkillType1AnimationID { get; private set; }

        public uint SkillType1StatusAnimationID { get; private set; }

        public uint SkillType1PreActivatePassiveAbilityAnimationID { get; private set; }

        public int SkillArg1A { get; private set; }

        public int SkillArg1B { get; private set; }

        public int SkillArg1C { get; private set; }

        public int SkillArg1D { get; private set; }

        public int SkillArg1E { get; private set; }

        public int SkillArg1F { get; private set; }

        public SkillTargetType TargetType1 { get; private set; }

        public ContinuousType ContinuousType1 { get; private set; }

        public SkillType SkillType2 { get; private set; }

        public uint SkillType2AnimationID { get; private set; }

        public uint SkillType2StatusAnimationID { get; private set; }

        public uint SkillType2PreActivatePassiveAbilityAnimationID { get; private set; }

        public int SkillArg2A { get; private set; }

        public int SkillArg2B { get; private set; }

        public int SkillArg2C { get; private set; }

        public int SkillArg2D { get; private set; }

        public int SkillArg2E { get; private set; }

        public int SkillArg2F { get; private set; }

        public SkillTargetType TargetType2 { get; private set; }

        public ContinuousType ContinuousType2 { get; private set; }

        public SkillType SkillType3 { get; private set; }

        public uint SkillType3AnimationID { get; private set; }

        public uint SkillType3StatusAnimationID { get; private set; }

        public uint SkillType3PreActivatePassiveAbilityAnimationID { get; private set; }

        public int SkillArg3A { get; private set; }

        public int SkillArg3B { get; private set; }

        public int SkillArg3C { get; private set; }

        public int SkillArg3D { get; private set; }

        public int SkillArg3E { get; private set; }

        public int SkillArg3F { get; private set; }

        public SkillTargetType TargetType3 { get; private set; }

        public ContinuousType ContinuousType3 { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Null until the matching list property is first read; after a successful parse each holds
        /// that list for the life of the object.
        /// </summary>
        private List<int> _timingArgList;
        private List<int> _conditionArgList;

        /// <summary>
        /// TimingArgs read as comma-separated ints, e.g. "1,3" gives [1, 3]; null or empty gives an
        /// empty list. Built on first read and shared by later reads.
        /// </summary>
        public List<int> TimingArgList
        {
            // The assignment inside ?? runs only while the field is null, so a successful parse
            // happens once, and an empty result is a non-null list that is cached too. If parsing
            // throws, the field stays null and each later read parses again and throws again.
            // Every caller gets the same list instance, so a change one caller makes is seen by
            // all later reads.
            get { return _timingArgList ?? (_timingArgList = _ParseArgs(TimingArgs)); }
        }

        /// <summary>
        /// ConditionArgs read the same way as TimingArgList.
        /// </summary>
        public List<int> ConditionArgList
        {
            // Parsed independently of TimingArgList; reading one never fills the other's cache.
            get { return _conditionArgList ?? (_conditionArgList = _ParseArgs(ConditionArgs)); }
        }

        /// <summary>
        /// Blank items are skipped; a non-number item throws FormatException.
        /// </summary>
        private static List<int> _ParseArgs(string args)
        {
            // Covers null and "" only; a string of spaces passes on and ends as an empty list,
            // because every trimmed item is blank.
            if (string.IsNullOrEmpty(args))
            {
                return new List<int>();
            }
            // Trace for " 4, ,7": Split gives " 4", " ", "7"; Trim gives "4", "", "7"; the blank
            // is dropped, leaving [4, 7]. int.Parse reads with the current culture and throws
            // OverflowException past int range, as for "3000000000".
            return args.Split(',')
                .Select(arg => arg.Trim())
                .Where(arg => arg.Length > 0)
                .Select(arg => int.Parse(arg))
                .ToList();
        }
    }
}

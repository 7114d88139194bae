/*
 * Creates and caches one SkillTarget per target type, using a repository that is created lazily
 * unless one is set. It also builds condition and counting-strategy objects by reflection from
 * class names stored in master data. The cache and repository are static, so every caller shares
 * the same SkillTarget for a type until Clear resets both.
 */
using System;
using System.Collections.Generic;
using Mana.Model.Battle.Skill.TargetCondition;
using Mana.Model.Battle.Skill.TargetNum;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Model.Battle.Skill
{
    public class SkillTargetFactory
    {
        private const string TARGET_CONDITION_CLASS_FULL_NAME_FORMAT = "Mana.Model.Battle.Skill.TargetCondition.{0}";
        private const string TARGET_NUM_CLASS_FULL_NAME_FORMAT = "Mana.Model.Battle.Skill.TargetNum.{0}";

        private static ISkillTargetRepository _skillTargetRepository;
        /// <summary>
        /// Keyed by the integer value of the target type.
        /// </summary>
        private static Dictionary<int, SkillTarget> _skillTargetDict = new Dictionary<int, SkillTarget>();

        public static ISkillTargetRepository SkillTargetRepository
        {
            get
            {
                if (_skillTargetRepository == null)
                {
                    _skillTargetRepository = new Mana.Repository.MasterData.SkillTargetRepository();
                }
                return _skillTargetRepository;
            }
            set { _skillTargetRepository = value; }
        }

        public static SkillTarget Build(int skillTargetTypeId)
        {
            return Build((SkillTargetType)skillTargetTypeId);
        }

        /// <summary>
        /// The first call for a type reads the repository and constructs the target. Later calls
        /// return that same instance, even if the repository has been replaced without Clear.
        /// </summary>
        public static SkillTarget Build(SkillTargetType skillTargetType)
        {
            if (_skillTargetDict.ContainsKey((int)skillTargetType))
            {
                return _skillTargetDict[(int)skillTargetType];
            }

            SkillTargetModel skillTargetModel = SkillTargetRepository.GetByType(skillTargetType);
            MANA_ASSERT.IsNotNull(skillTargetModel, skillTargetType.ToString() + " is not defined");
            _skillTargetDict[(int)skillTargetType] = new SkillTarget(skillTargetModel);

            return _skillTargetDict[(int)skillTargetType];
        }

        public static TargetConditionBase BuildTargetCondition(string conditionType, int arg1, int arg2, int arg3, int arg4, int arg5, int arg6)
        {
            // A condition named AdjacentUnit resolves to
            // Mana.Model.Battle.Skill.TargetCondition.AdjacentUnit. A name without an assembly is
            // found only in the calling assembly or the core library, and an unknown name throws
            // NotImplementedException.
            string fullClassName = string.Format(TARGET_CONDITION_CLASS_FULL_NAME_FORMAT, conditionType);
            Type type = Type.GetType(fullClassName);
            if (type == null)
            {
                throw new NotImplementedException(fullClassName);
            }
            // The class needs a public parameterless constructor, and its arguments are passed
            // afterwards through SetArg.
            TargetConditionBase target = (TargetConditionBase)Activator.CreateInstance(type);
            target.SetArg(arg1, arg2, arg3, arg4, arg5, arg6);

            return target;
        }

        public static TargetNumBase BuildTargetNum(SkillTargetNumType type)
        {
            // Uses the enum member's name. An undefined value formats as a number and so matches
            // no class.
            string fullClassName = string.Format(TARGET_NUM_CLASS_FULL_NAME_FORMAT, type.ToString());
            Type targetType = Type.GetType(fullClassName);

            if (targetType == null)
            {
                throw new NotImplementedException(fullClassName);
            }

            return (TargetNumBase)Activator.CreateInstance(targetType);
        }

        public static void Clear()
        {
            _skillTargetRepository = null;
            _skillTargetDict.Clear();
        }

        /// <summary>
        /// Replaces only the repository; targets already cached are kept.
        /// </summary>
        public static void SetSkillTargetRepository(ISkillTargetRepository repository)
        {
            SkillTargetRepository = repository;
        }
    }
}

/*
 * Builds a battle-time view of one skill master record. Timing, condition and aura values are read
 * from a SkillModel, up to three numbered effect slots become SubSkill objects, and description
 * text is handed to a SkillDescription. The id-based constructor first loads the SkillModel
 * through a static repository. That repository is created lazily on first use unless
 * SetSkillRepository was called earlier, so a mock must be injected before any skill is built by
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using Mana.Repository.MasterData.Mock;

namespace Mana.Model.Battle.Skill
{
    public class BattleSkill
    {
        public readonly uint ID;

        public readonly TimingType timingType;
        public readonly List<int> timingArgList;

        public readonly ConditionType conditionType;
        public readonly List<int> conditionArgList;

        /// <summary>
        /// Taken from the first effect slot that survives the Undef filter, or Undef when all three
        /// slots are empty.
        /// </summary>
        public readonly SkillTargetType targetType;

        public readonly List<SubSkill> subSkillList;

        public readonly uint auraAnimationID;

        private SkillDescription _skillDescription;

        private static IMasterDataRepository<SkillModel> _skillRepository;

        /// <summary>
        /// Loads the model through CreateSkillModelById and then chains to the model constructor,
        /// so the repository rules there apply here too.
        /// </summary>
        public BattleSkill(uint skillId, Dictionary<string, SkillKeywordModel> keyToSkillKeywordModelMap)
            : this(CreateSkillModelById(skillId), keyToSkillKeywordModelMap)
        {
        }

        /// <summary>
        /// The keyword map may be omitted. A description containing keyword tokens then has no map
        /// to look its keys up in, and fails when its text is first read.
        /// </summary>
        public BattleSkill(SkillModel skillModel, Dictionary<string, SkillKeywordModel> keyToSkillKeywordModelMap = null)
        {
            ID = skillModel.ID;

            timingType = skillModel.TimingType;
            timingArgList = skillModel.TimingArgList;

            conditionType = skillModel.ConditionType;
            conditionArgList = skillModel.ConditionArgList;

            auraAnimationID = skillModel.AuraAnimationID;

            _skillDescription = new SkillDescription(skillModel.Description, keyToSkillKeywordModelMap);

            // Every slot receives the parent's timing, condition and aura values, including the
            // same list instances, so sub-skills share those lists rather than owning their own.
            var rawSubSkillList = new List<SubSkill>
            {
                new SubSkill(skillModel.SkillType1, skillModel.SkillType1AnimationID, skillModel.SkillType1StatusAnimationID, skillModel.SkillType1PreActivatePassiveAbilityAnimationID, skillModel.SkillArg1A, skillModel.SkillArg1B, skillModel.SkillArg1C, skillModel.SkillArg1D, skillModel.SkillArg1E, skillModel.SkillArg1F, skillModel.TargetType1, skillModel.ContinuousType1, timingType, timingArgList, conditionType, conditionArgList, auraAnimationID),
                new SubSkill(skillModel.SkillType2, skillModel.SkillType2AnimationID, skillModel.SkillType2StatusAnimationID, skillModel.SkillType2PreActivatePassiveAbilityAnimationID, skillModel.SkillArg2A, skillModel.SkillArg2B, skillModel.SkillArg2C, skillModel.SkillArg2D, skillModel.SkillArg2E, skillModel.SkillArg2F, skillModel.TargetType2, skillModel.ContinuousType2, timingType, timingArgList, conditionType, conditionArgList, auraAnimationID),
                new SubSkill(skillModel.SkillType3, skillModel.SkillType3AnimationID, skillModel.SkillType3StatusAnimationID, skillModel.SkillType3PreActivatePassiveAbilityAnimationID, skillModel.SkillArg3A, skillModel.SkillArg3B, skillModel.SkillArg3C, skillModel.SkillArg3D, skillModel.SkillArg3E, skillModel.SkillArg3F, skillModel.TargetType3, skillModel.ContinuousType3, timingType, timingArgList, conditionType, conditionArgList, auraAnimationID),
            };
            // Slots whose type is Undef are dropped and the order of the rest is kept. For
            // example, if only slots 1 and 3 are set, subSkillList holds two entries and index 1
            // is slot 3.
            subSkillList = rawSubSkillList.Where(subSkill => (subSkill.skillType != SkillType.Undef)).ToList();

            targetType = subSkillList.Count > 0 ? subSkillList[0].targetType : SkillTargetType.Undef;
        }

        public string Description
        {
            get { return _skillDescription.Replaced; }
        }

        public string RawDescription
        {
            get { return _skillDescription.Raw; }
        }

        public string LinkedDescription
        {
            get { return _skillDescription.Linked; }
        }

        /// <summary>
        /// Reflects only references collected while the text is rendered, so it stays false until
        /// Description or LinkedDescription has been read at least once.
        /// </summary>
        public bool HasReferrerDescription
        {
            get { return _skillDescription.HasReferrer; }
        }

        public List<Card.CardInfo> ReferredCardInfoList
        {
            get { return _skillDescription.ReferredCardInfoList; }
        }

        public List<ReferredKeywordInfo> ReferredKeywordInfoList
        {
            get { return _skillDescription.ReferredKeywordInfoList; }
        }

        public static void SetSkillRepository(IMasterDataRepository<SkillModel> repository)
        {
            _skillRepository = repository;
        }

        public static IMasterDataRepository<SkillModel> GetSkillRepository()
        {
            if (_skillRepository == null)
            {
                _skillRepository = SkillRepository.GetRepository();
            }

            return _skillRepository;
        }

        /// <summary>
        /// Only two repository kinds are handled: the mock uses its cached creation path, and
        /// anything else is cast to SkillRepository. A different implementation passed to
        /// SetSkillRepository therefore throws InvalidCastException here.
        /// </summary>
        public static SkillModel CreateSkillModelById(uint skillId)
        {
            if (GetSkillRepository() is MockSkillRepository)
            {
                var mockSkillRepository = (MockSkillRepository)GetSkillRepository();
                return mockSkillRepository.CreateByIdWithCache(skillId);
            }

            var repository = (SkillRepository)GetSkillRepository();
            return repository.CreateById(skillId);
        }

        /// <summary>
        /// Zero is treated as no aura animation.
        /// </summary>
        public bool HasValidAuraAnimationID()
        {
            return auraAnimationID != 0;
        }
    }
}

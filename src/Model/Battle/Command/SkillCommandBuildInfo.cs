/*
 * Holds what a Skill command needs, built from either a ready BattleSkill or a skill id. The id
 * path builds a BattleSkill from a dictionary of all skill keywords. Those keywords come from a
 * repository kept in a static field that every instance shares. SetSkillKeywordRepository can put
 * a repository there before use. Otherwise the first id-based construction loads the default
 * repository and keeps it.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.MasterData;
using System.Linq;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class SkillCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// Static, so one repository serves every instance.
		/// </summary>
		private static IMasterDataRepository<SkillKeywordModel> _skillKeywordRepository;

		/// <summary>
		/// The drop target becomes the base BattleTargetInfo. No parent log entry is passed.
		/// </summary>
		public SkillCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo dropBattleTargetInfo, BattleSkill skill, uint groupId = 0, FollowingSkillAdditionalInfo.FollowingSkillAdditionalInfoBase followingSkillAdditionalInfo = null, Skill.AdditionalSkillParameter.AdditionalSkillParameter additionalSkillParameter = null) 
			: base(commandSource, CommandType.Skill.ToString(), battleInfo, dropBattleTargetInfo, groupId)
		{
			this.Skill = skill;
			this.FollowingSkillAdditionalInfo = followingSkillAdditionalInfo;
			AdditionalSkillParameter = additionalSkillParameter;
		}

		public SkillCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo dropBattleTargetInfo, uint skillId, uint groupId = 0, FollowingSkillAdditionalInfo.FollowingSkillAdditionalInfoBase followingSkillAdditionalInfo = null, Skill.AdditionalSkillParameter.AdditionalSkillParameter additionalSkillParameter = null)
			: this(commandSource, battleInfo, dropBattleTargetInfo, _CreateBattleSkill(skillId), groupId, followingSkillAdditionalInfo, additionalSkillParameter)
		{
		}

		public BattleSkill Skill { get; private set; }
		public FollowingSkillAdditionalInfo.FollowingSkillAdditionalInfoBase FollowingSkillAdditionalInfo { get; private set; }
		public Skill.AdditionalSkillParameter.AdditionalSkillParameter AdditionalSkillParameter { get; private set; }

		public static void SetSkillKeywordRepository(IMasterDataRepository<SkillKeywordModel> repository)
		{
			_skillKeywordRepository = repository;
		}

		private static BattleSkill _CreateBattleSkill(uint skillId)
		{
			// Lazy load. A repository set earlier through SetSkillKeywordRepository is kept.
			if (_skillKeywordRepository == null)
			{
				_skillKeywordRepository = Repository.MasterData.SkillKeywordRepository.GetRepository();
			}
			// CreateAll runs on every id-based construction. ToDictionary throws if two models
			// share a Key.
			return new BattleSkill(skillId, _skillKeywordRepository
				.CreateAll()
				.ToDictionary(e => e.Key, e => e));
		}
	}
}

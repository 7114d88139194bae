/*
 * Build info for a sub skill command. It takes the command name from the sub skill's skillType
 * instead of a CommandType, and it carries optional following-skill data and additional
 * parameters.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Command.FollowingSkillAdditionalInfo;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 追随スキルコマンドのバトルコマンド情報.
	/// </summary>
	public class SubSkillCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// subSkill.skillType is read in the base call, so a null subSkill throws a
		/// NullReferenceException before the body runs.
		/// </summary>
		public SubSkillCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, SubSkill subSkill, uint groupId = 0, FollowingSkillAdditionalInfoBase followingSkillAdditionalInfo = null, AdditionalSkillParameter additionalSkillParameter = null) 
			: base(commandSource, subSkill.skillType.ToString(), battleInfo, battleTargetInfo, groupId)
		{
			SubSkill = subSkill;
			this.FollowingSkillAdditionalInfo = followingSkillAdditionalInfo;
			AdditionalSkillParameter = additionalSkillParameter;
		}

		public SubSkill SubSkill { get; private set; }

		public FollowingSkillAdditionalInfoBase FollowingSkillAdditionalInfo { get; private set; }

		public AdditionalSkillParameter AdditionalSkillParameter { get; private set; }
	}
}

/*
 * Declares a skill command that adds no behaviour of its own, so building and running it follow
 * GivePassiveAbilitySkillCommand unchanged.
 */
using Mana.Library;
using Mana.Model.Battle;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Helper;
using Mana.Model.Card;
using Mana.Model.Card.Ability;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
namespace Mana.Model.Battle.Command
{
	public class FixGuardianPowerCostSkillCommand : GivePassiveAbilitySkillCommand
	{
		public FixGuardianPowerCostSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
	}
}

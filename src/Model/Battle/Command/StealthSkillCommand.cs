/*
 * A passive-ability skill command with no logic of its own.
 */
using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	public class StealthSkillCommand : GivePassiveAbilitySkillCommand
	{
		public StealthSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
	}
}

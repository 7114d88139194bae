/*
 * A passive-ability skill command with no logic of its own.
 */
using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	public class SwapAtkForHpSkillCommand : GivePassiveAbilitySkillCommand
	{
		public SwapAtkForHpSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
	}
}

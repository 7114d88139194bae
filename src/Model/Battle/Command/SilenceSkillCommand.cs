using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	public class SilenceSkillCommand : GivePassiveAbilitySkillCommand
	{
		public SilenceSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
	}
}

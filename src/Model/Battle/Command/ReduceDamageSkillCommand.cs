using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	public class ReduceDamageSkillCommand : GivePassiveAbilitySkillCommand
	{
		public ReduceDamageSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
	}
}

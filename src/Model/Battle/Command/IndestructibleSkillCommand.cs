using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// Gives the targets the indestructible ability; all behaviour is inherited from
	/// GivePassiveAbilitySkillCommand.
	/// </summary>
	public class IndestructibleSkillCommand : GivePassiveAbilitySkillCommand
	{
		public IndestructibleSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
	}
}

/*
 * Adds nothing to GivePassiveAbilitySkillCommand and only passes the build info to its
 * constructor.
 */
using Mana.Model.Card;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Command
{
	public class ChangeParameterCommand : GivePassiveAbilitySkillCommand
	{
		public ChangeParameterCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
	}
}

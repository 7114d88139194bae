/*
 * A passive-ability skill command whose behaviour is entirely inherited.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	public class GutsSkillCommand : GivePassiveAbilitySkillCommand
	{
		public GutsSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
	}
}

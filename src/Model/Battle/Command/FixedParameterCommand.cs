/*
 * Declares a skill command whose construction and execution both come unchanged from
 * GivePassiveAbilitySkillCommand; it defines nothing further.
 */
using Mana.Library;
using Mana.Model.Battle;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Helper;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using Mana.Model.Card;
using Mana.Model.Card.Ability;
using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	public class FixedParameterCommand : GivePassiveAbilitySkillCommand
	{
		public FixedParameterCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
	}
}

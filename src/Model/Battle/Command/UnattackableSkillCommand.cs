/*
 * Gives a passive ability by reusing GivePassiveAbilitySkillCommand with no added behaviour.
 */
namespace Mana.Model.Battle.Command
{
    public class UnattackableSkillCommand : GivePassiveAbilitySkillCommand
    {
        public UnattackableSkillCommand(CommandBuildInfo commandBuildInfo) : base((SubSkillCommandBuildInfo)commandBuildInfo) { }
    }
}

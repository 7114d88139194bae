/*
 * Gives a passive ability by reusing GivePassiveAbilitySkillCommand with no added behaviour.
 */
namespace Mana.Model.Battle.Command
{
    public class UnblockableSkillCommand : GivePassiveAbilitySkillCommand
    {
        public UnblockableSkillCommand(CommandBuildInfo commandBuildInfo) : base((SubSkillCommandBuildInfo)commandBuildInfo) { }
    }
}

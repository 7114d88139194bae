/*
 * Gives a passive ability by reusing GivePassiveAbilitySkillCommand unchanged.
 */
namespace Mana.Model.Battle.Command
{
    public class TauntSkillCommand : GivePassiveAbilitySkillCommand
    {
        public TauntSkillCommand(CommandBuildInfo commandBuildInfo) : base((SubSkillCommandBuildInfo)commandBuildInfo) { }
    }
}

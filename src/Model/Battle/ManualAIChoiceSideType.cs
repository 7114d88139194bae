/*
 * Side for a manual CPU choice; None is 0, so it is the default.
 */
namespace Mana.Model.Battle
{
    public enum ManualAIChoiceSideType
    {
        None = 0,
        Player = 1,
        Cpu = 2
    }
}

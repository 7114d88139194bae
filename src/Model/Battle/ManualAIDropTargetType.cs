/*
 * Drop target for manual AI; Field is 0, so it is the default.
 */
namespace Mana.Model.Battle
{
    public enum ManualAIDropTargetType
    {
        Field = 0,
        CpuGuardian = 1,
        PlayerGuardian = 2
    }
}

/*
 * Target coordination mode; Each is 0, so it is the default value.
 */
namespace Mana.Model.Battle.Command
{
    public enum TargetCoordinationType
    {
        Each = 0,
        SameOne = 1,
    }
}

/*
 * Lets a drop destination report whether it is a field cell or a guardian.
 */
namespace Mana.GameComponent.Battle.UI
{
    public enum DroppedTargetType
    {
        FieldCell,
        Guardian
    }

    public interface IDroppedTarget
    {
        DroppedTargetType GetTargetType();
    }
}

/*
 * Read-only virtual currency view: integer id plus whether it is free.
 */
namespace Mana.Model.Gacha
{
    public interface IVirtualCurrency
    {
        int Id { get; }
        bool IsFree { get; }
    }
}

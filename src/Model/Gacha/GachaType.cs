/*
 * Gacha type with a single member, Normal at 2, so default(GachaType) is 0 and matches no name.
 */
namespace Mana.Model.Gacha
{
    public enum GachaType
    {
        Normal = 2,
    }
}

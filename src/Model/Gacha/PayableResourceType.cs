/*
 * All is 0, so an unset value means All; GemOnly is 1.
 */
namespace Mana.Model.Gacha
{
    public enum PayableResourceType
    {
        All = 0,
        GemOnly = 1,
    }
}

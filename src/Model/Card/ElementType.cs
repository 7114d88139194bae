/*
 * Elements 1–5, with Undef at 0 as the default and Colorless at -1 below it.
 */
namespace Mana.Model.Card
{
    public enum ElementType
    {
        Colorless = -1,
        Undef = 0,
        Ocean = 1,
        Desert = 2,
        Tundra = 3,
        Mountain = 4,
        Meadow = 5,
    }
}

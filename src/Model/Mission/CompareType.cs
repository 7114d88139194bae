/*
 * Comparison kinds run 1 to 3; zero, the default, matches none.
 */
namespace Mana.Model.Mission
{
    public enum CompareType
    {
        Equal = 1,
        Greater,
        Smaller,
    }
}

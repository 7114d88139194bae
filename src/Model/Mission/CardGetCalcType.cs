/*
 * Uniq is 1 and Total is 2; zero, the default, names neither.
 */
namespace Mana.Model.Mission
{
    public enum CardGetCalcType
    {
        Uniq = 1,
        Total = 2,
    }
}

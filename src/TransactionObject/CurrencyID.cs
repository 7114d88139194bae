/*
 * Currency codes are sparse; zero, the default, matches no member.
 */
namespace Mana.TransactionObject
{
    public enum CurrencyID
    {
        In_App = 2,
        Gem = 100,
        Dust = 101,
        Free = 9999,
    }
}

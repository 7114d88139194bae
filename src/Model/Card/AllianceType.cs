/*
 * Card alliances 1–7; no member is 0, so default(AllianceType) matches no name.
 */
namespace Mana.Model.Card
{
    public enum AllianceType
    {
        Olympus = 1,
        Luxor = 2,
        Asgard = 3,
        Yamato = 4,
        Angels = 5,
        Titans = 6,
        Neutral = 7,
    }
}

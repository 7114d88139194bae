/*
 * Reward kinds with fixed codes; the aliases share the Card and Title values, so a switch cannot
 * have separate cases for both names of either pair.
 */
namespace Mana.Model.Reward
{
    public enum RewardType
    {
        None = 0,

        Gem = 1,
        Dust = 2,
        Card = 3,
        Guardian = 4,
        Title = 5,
        World = 6,
        Description = 7,
        Coin = 8,
        Ticket = 9,
        ArenaChip = 10,
        // Names the ranking reward items use for a card and a title.
        SheerArmorCard = Card,
        Nameplate = Title,

        /// <summary>
        /// Golden random cards sit ten above the plain ones, so 10002 pairs with 10012.
        /// </summary>
        RandomCardCommon = 10002,
        RandomCardRare = 10003,
        RandomCardEpic = 10004,
        RandomCardLegendary = 10005,

        RandomGoldenCardCommon = 10012,
        RandomGoldenCardRare = 10013,
        RandomGoldenCardEpic = 10014,
        RandomGoldenCardLegendary = 10015,
    }
}

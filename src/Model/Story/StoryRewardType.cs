/*
 * Each value equals the RewardType code of the same name.
 */
namespace Mana.Model.Story
{
    public enum StoryRewardType
    {
        None = 0,
        Gem = 1,
        Dust = 2,
        Card = 3,
        Coin = 8,
        Ticket = 9,
        ArenaChip = 10,
    }
}

namespace Mana.Model.Reward
{
    /// <summary>
    /// Unknown is 0 and the default; the reward routes run 1 to 8.
    /// </summary>
    public enum RewardRouteType
    {
        Unknown = 0,

        Buy = 1,

        Mission = 2,

        PresentBox = 3,

        StageClear = 4,

        PvP = 5,

        Sell = 6,

        Gacha = 7,

        Arena = 8,
    }
}

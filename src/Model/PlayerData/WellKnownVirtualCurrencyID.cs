namespace Mana.Model.PlayerData
{
    /// <summary>
    /// The server's virtual currency IDs the game itself names: the power gem, bought with money and given as
    /// prizes, is currency 100 (the balance the header shows).
    /// </summary>
    public enum WellKnownVirtualCurrencyID : uint
    {
        PowerGem = 100,
    }
}

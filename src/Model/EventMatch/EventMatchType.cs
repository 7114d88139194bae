namespace Mana.Model.EventMatch
{
    /// <summary>
    /// イベントマッチの種類
    /// </summary>
    public enum EventMatchType
    {
        /// <summary>
        /// THREE_TIMES_LOSE_END ends the event after three losses.
        /// </summary>
        NORMAL = 0,
        THREE_TIMES_LOSE_END = 1,
        // Scored by points (with bonus stars); no event uses it now.
        POINT = 2
    }
}

namespace Mana.Model.Story
{
    /// <summary>
    /// Ordered New, Playing, Cleared as 1, 2, 3; 0 names no state.
    /// </summary>
    public enum StoryProgress
    {
        /// <summary>
        /// 未着手 (クリア済みOR開放済みに含まれないけど依存OK)
        /// </summary>
        New = 1,

        /// <summary>
        /// プレイ中 (開放済みOR依存OK)
        /// </summary>
        Playing,

        /// <summary>
        /// クリア済み
        /// </summary>
        Cleared,
    }
}

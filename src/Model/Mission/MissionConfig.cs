namespace Mana.Model.Mission
{
    /// <summary>
    /// Settings of the missions' views.
    /// </summary>
    public static class MissionConfig
    {
        /// <summary>
        /// How many of the missions that progressed the progress list after a battle shows at most (the first is the
        /// one the notice showed).
        /// </summary>
        public static readonly int PROGRESS_MISSION_DISPLAY_NUM = 10;
    }
}

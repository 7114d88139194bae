namespace Mana.Model.Schedule
{
    public enum ScheduleRepeatKind
    {
        /// <summary>
        /// Zero is None; Time is 1, Weekly 2, TimeAndWeekly 3.
        /// </summary>
        None = 0,

        /// <summary>
        /// 時間
        /// </summary>
        Time,

        /// <summary>
        /// 日付
        /// </summary>
        Weekly,

        /// <summary>
        /// 日付+時間
        /// </summary>
        TimeAndWeekly,
    }
}

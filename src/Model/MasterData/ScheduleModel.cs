using Mana.Model.Schedule;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Schedule row: an open period in unix seconds (0 = no bound) and, inside it, an optional weekly
    /// day and daily time window that repeat.
    /// </summary>
    public class ScheduleModel
    {
        /// <summary>
        /// The schedule of content that has none: no bounds and no repeat, so always open.
        /// </summary>
        public static readonly ScheduleModel AlwaysOpen = new ScheduleModel(0, string.Empty, 0, 0, ScheduleRepeatKind.None, ScheduleRepeatDayOfWeek.None, 0, 0);

        /// <summary>
        /// Master times are Japan time; the weekly day and the daily window are read in it.
        /// </summary>
        private static readonly TimeSpan _JST_OFFSET = TimeSpan.FromHours(9);

        public ScheduleModel()
        {
        }

        public ScheduleModel(uint id, string title, int openedAt, int closedAt, ScheduleRepeatKind repeatKind, ScheduleRepeatDayOfWeek repeatWeekly, int repeatDailyOpenAt, int repeatDailyCloseAt)
        {
            ID = id;
            Title = title;
            OpenedAt = openedAt;
            ClosedAt = closedAt;
            RepeatKind = repeatKind;
            RepeatWeekly = repeatWeekly;
            RepeatDailyOpenAt = repeatDailyOpenAt;
            RepeatDailyCloseAt = repeatDailyCloseAt;
        }

        public uint ID { get; private set; }

        public string Title { get; private set; }

        /// <summary> Start of the period, unix seconds; 0 means open from the beginning. </summary>
        public int OpenedAt { get; private set; }

        /// <summary> End of the period (exclusive), unix seconds; 0 means never closes. </summary>
        public int ClosedAt { get; private set; }

        public ScheduleRepeatKind RepeatKind { get; private set; }

        /// <summary> Day of the week it opens on when the kind repeats weekly; None means every day. </summary>
        public ScheduleRepeatDayOfWeek RepeatWeekly { get; private set; }

        /// <summary> Daily opening time, seconds after midnight (Japan time). </summary>
        public int RepeatDailyOpenAt { get; private set; }

        /// <summary>
        /// Daily closing time (exclusive), seconds after midnight (Japan time); a close at or before
        /// the open runs past midnight.
        /// </summary>
        public int RepeatDailyCloseAt { get; private set; }

        /// <summary>
        /// Open now.
        /// </summary>
        public bool IsOpen()
        {
            return IsOpen(DateTime.UtcNow);
        }

        /// <summary>
        /// Open at the given UTC time: inside the period, and on the weekly day and inside the daily
        /// window where the repeat kind asks for them.
        /// </summary>
        public bool IsOpen(DateTime utcNow)
        {
            long unixNow = (long)(utcNow - DateTime.UnixEpoch).TotalSeconds;
            if (OpenedAt > 0 && unixNow < OpenedAt)
            {
                return false;
            }
            if (ClosedAt > 0 && unixNow >= ClosedAt)
            {
                return false;
            }

            DateTime jstNow = utcNow + _JST_OFFSET;
            bool checksWeekly = RepeatKind == ScheduleRepeatKind.Weekly || RepeatKind == ScheduleRepeatKind.TimeAndWeekly;
            bool checksTime = RepeatKind == ScheduleRepeatKind.Time || RepeatKind == ScheduleRepeatKind.TimeAndWeekly;

            if (checksWeekly && RepeatWeekly != ScheduleRepeatDayOfWeek.None && _ToRepeatDay(jstNow.DayOfWeek) != RepeatWeekly)
            {
                return false;
            }
            if (checksTime)
            {
                int secondsOfDay = (int)jstNow.TimeOfDay.TotalSeconds;
                bool inWindow = RepeatDailyOpenAt < RepeatDailyCloseAt
                    ? secondsOfDay >= RepeatDailyOpenAt && secondsOfDay < RepeatDailyCloseAt
                    : secondsOfDay >= RepeatDailyOpenAt || secondsOfDay < RepeatDailyCloseAt;
                if (!inWindow)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// System's Sunday is 0; the master's week runs Monday = 1 to Sunday = 7.
        /// </summary>
        private static ScheduleRepeatDayOfWeek _ToRepeatDay(DayOfWeek dayOfWeek)
        {
            return dayOfWeek == DayOfWeek.Sunday ? ScheduleRepeatDayOfWeek.Sunday : (ScheduleRepeatDayOfWeek)(int)dayOfWeek;
        }
    }
}

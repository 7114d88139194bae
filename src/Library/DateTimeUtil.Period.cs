namespace Mana.Library
{
    public static partial class DateTimeUtil
    {
        /// <summary>
        /// Whether now lies between the dates two master data strings give ("yyyy/MM/dd HH:mm:ss"); an empty or
        /// unreadable start is no lower bound and an empty or unreadable end no upper bound (the story's normal
        /// episodes have no end).
        /// </summary>
        public static bool IsInPeriod(System.DateTime now, string start, string end)
        {
            var startDate = ParseDate(start, "yyyy/MM/dd HH:mm:ss");
            var endDate = ParseDate(end, "yyyy/MM/dd HH:mm:ss");
            if (endDate == System.DateTime.MinValue)
            {
                endDate = System.DateTime.MaxValue;
            }
            return IsInPeriod(now, startDate, endDate);
        }
    }
}

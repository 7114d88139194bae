namespace Mana.Library
{
    public static partial class DateTimeUtil
    {
        /// <summary>
        /// The start (00:00) of today in Japan time, the game's day, as unix seconds: the main menu's news shows once
        /// a day, when the time it was last read lies before this.
        /// </summary>
        public static long BegininngOfDayAsUnixTime()
        {
            System.DateTime jstNow = System.DateTime.UtcNow.AddHours(9);
            System.DateTime dayStartUtc = System.DateTime.SpecifyKind(jstNow.Date.AddHours(-9), System.DateTimeKind.Utc);
            return UtcDateTimeToUnixTime(dayStartUtc);
        }
    }
}

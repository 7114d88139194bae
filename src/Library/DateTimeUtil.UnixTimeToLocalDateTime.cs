namespace Mana.Library
{
    public static partial class DateTimeUtil
    {
        /// <summary>
        /// The device's local time of a Unix time (seconds since 1970-01-01 UTC), as the news list shows dates.
        /// </summary>
        public static System.DateTime UnixTimeToLocalDateTime(long unixTime)
        {
            return System.DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
        }
    }
}

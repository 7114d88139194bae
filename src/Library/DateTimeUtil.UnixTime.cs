using System.Globalization;

namespace Mana.Library
{
    /// <summary>
    /// Times of player data: UTC strings as the game stores them, JST (UTC+9) as the game shows them, unix seconds.
    /// </summary>
    public static partial class DateTimeUtil
    {
        private static readonly System.DateTime unixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

        /// <summary>
        /// The UTC time a stored string gives; DateTime.MinValue (UTC) when it is empty or no date.
        /// </summary>
        public static System.DateTime ParseToUTC(this string text)
        {
            System.DateTime dateTime;
            if (!string.IsNullOrEmpty(text) && System.DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dateTime))
            {
                return System.DateTime.SpecifyKind(dateTime, System.DateTimeKind.Utc);
            }
            return System.DateTime.SpecifyKind(System.DateTime.MinValue, System.DateTimeKind.Utc);
        }

        /// <summary>
        /// The start (00:00) of the day of the time.
        /// </summary>
        public static System.DateTime StartDateTimeOfUnixTime(System.DateTime dateTime)
        {
            return dateTime.Date;
        }

        public static long UtcDateTimeToUnixTime(System.DateTime utc)
        {
            return (long)(System.DateTime.SpecifyKind(utc, System.DateTimeKind.Utc) - unixEpoch).TotalSeconds;
        }

        /// <summary>
        /// The unix epoch as a stored date string ("yyyy/MM/dd HH:mm:ss"): a time that has always passed.
        /// </summary>
        public static string UnixDateTimeAsString()
        {
            return unixEpoch.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static long UtcCurrentUnixTime()
        {
            return UtcDateTimeToUnixTime(TeldaRel.Transaction.ServerTime.ServerDateTime);
        }
    }
}

using System.Globalization;

namespace Mana.Library
{
    /// <summary>
    /// Dates of master data ("yyyy/MM/dd HH:mm:ss" strings, Japan time) and periods between them.
    /// </summary>
    public static partial class DateTimeUtil
    {
        /// <summary>
        /// The date the text gives in the format; DateTime.MinValue when it gives none.
        /// </summary>
        public static System.DateTime ParseDate(string text, string format)
        {
            System.DateTime dateTime;
            if (System.DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
            {
                return dateTime;
            }
            return System.DateTime.MinValue;
        }

        /// <summary>
        /// Whether subject lies in [start, end].
        /// </summary>
        public static bool IsInPeriod(this System.DateTime subject, System.DateTime start, System.DateTime end)
        {
            return start <= subject && subject <= end;
        }

        /// <summary>
        /// Whether subject lies between the two dates the texts give in the format; an empty end is no upper bound,
        /// as in the three-argument form.
        /// </summary>
        public static bool IsInPeriod(System.DateTime subject, string start, string end, string format)
        {
            var endDate = ParseDate(end, format);
            return IsInPeriod(subject, ParseDate(start, format), endDate == System.DateTime.MinValue ? System.DateTime.MaxValue : endDate);
        }

        /// <summary>
        /// The current UTC time from the fetcher, or from the clock when none is given.
        /// </summary>
        public static System.DateTime UtcDateTime(IDateTimeFetcher fetcher = null)
        {
            return fetcher != null ? fetcher.UtcDateTime() : System.DateTime.UtcNow;
        }

        /// <summary>
        /// Japan time (UTC+9, the server's time) of a UTC time.
        /// </summary>
        public static System.DateTime ConvertFromUTCtoJST(System.DateTime utcDateTime)
        {
            return utcDateTime.AddHours(9);
        }

        /// <summary>
        /// The Japan time of a Unix time (seconds since 1970-01-01 UTC).
        /// </summary>
        public static System.DateTime UnixTimeToDateTime(long unixTime)
        {
            return ConvertFromUTCtoJST(System.DateTime.UnixEpoch.AddSeconds(unixTime));
        }
    }
}

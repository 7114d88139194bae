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
        public static bool IsInPeriod(System.DateTime subject, System.DateTime start, System.DateTime end)
        {
            return start <= subject && subject <= end;
        }
    }
}

namespace Mana.Library
{
    public static partial class DateTimeUtil
    {
        /// <summary>
        /// Format of the dates in master data.
        /// </summary>
        public const string MASTER_DATE_FORMAT = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// The date a master data text gives ("yyyy/MM/dd HH:mm:ss"); DateTime.MinValue when it gives none.
        /// </summary>
        public static System.DateTime ParseDate(string text)
        {
            return ParseDate(text, MASTER_DATE_FORMAT);
        }
    }
}

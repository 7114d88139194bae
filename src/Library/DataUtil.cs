namespace Mana.Library
{
    /// <summary>
    /// Conversions of values for logs and master data text.
    /// </summary>
    public static class DataUtil
    {
        /// <summary>
        /// 1 for true, 0 for false.
        /// </summary>
        public static int ConvertToInt(bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// The enum member the text names; throws ArgumentException when it names none.
        /// </summary>
        public static T ConvertToEnum<T>(string text) where T : struct
        {
            return (T)System.Enum.Parse(typeof(T), text);
        }
    }
}

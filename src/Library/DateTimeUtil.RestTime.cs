using Mana.Framework.GameComponent;

namespace Mana.Library
{
    public static partial class DateTimeUtil
    {
        /// <summary>
        /// Localization keys of the rest-time texts, one per unit; each text takes the count as {0}.
        /// </summary>
        private enum RestTimeTextKey
        {
            COLOSSEUM_REMAIN_TIME_DAY,
            COLOSSEUM_REMAIN_TIME_HOUR,
            COLOSSEUM_REMAIN_TIME_MINUTE
        }

        /// <summary>
        /// "N days", "N hours" or "N minutes" left, in the largest unit that is not zero (the story and present
        /// lists show an event's or an item's end this way).
        /// </summary>
        public static string MakeRestTimeString(System.TimeSpan restTimeSpan)
        {
            RestTimeTextKey key;
            int num;
            if (restTimeSpan.Days > 0)
            {
                key = RestTimeTextKey.COLOSSEUM_REMAIN_TIME_DAY;
                num = restTimeSpan.Days;
            }
            else if (restTimeSpan.Hours > 0)
            {
                key = RestTimeTextKey.COLOSSEUM_REMAIN_TIME_HOUR;
                num = restTimeSpan.Hours;
            }
            else
            {
                key = RestTimeTextKey.COLOSSEUM_REMAIN_TIME_MINUTE;
                num = System.Math.Max(0, restTimeSpan.Minutes);
            }
            return GameSingleton<LocalizationManager>.Instance.GetText(key.ToString(), new object[] { num.ToString() });
        }
    }
}

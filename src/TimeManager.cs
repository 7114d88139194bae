/*
 * Supplies the current time from the server clock, with an override that only debug builds honour,
 * and converts it to UTC and to Japan Standard Time.
 */
namespace Mana
{
    using System;

    public class TimeManager : Framework.GameComponent.GameSingleton<TimeManager>
    {
        public DateTime? DebugCurrentDateTime { get; private set; }

        public DateTime GetCurrentDateTime()
        {
            // In non-debug builds a value set through SetCurrentTimeForDebug is ignored.
            if (UnityEngine.Debug.isDebugBuild)
            {
                if (DebugCurrentDateTime != null)
                {
                    return (DateTime)DebugCurrentDateTime;
                }
            }

            return TeldaRel.Transaction.ServerTime.ServerDateTime;
        }

        public DateTime GetCurrentUTCTime()
        {
            // ToUniversalTime leaves Utc values unchanged and treats Local or Unspecified values
            // as local time.
            DateTime utcTime = GetCurrentDateTime().ToUniversalTime();
            return utcTime;
        }

        public DateTime GetCurrentJSTTime()
        {
            DateTime utcTime = GetCurrentDateTime().ToUniversalTime();
            // Adds a fixed UTC+9 offset with no daylight saving, so 15:00 UTC becomes 00:00 the
            // next day. The Kind stays Utc even though the value now holds JST wall-clock time.
            DateTime jstTime = utcTime.AddHours(9);
            return jstTime;
        }

        public DateTime GetJSTTime(DateTime utcDateTime)
        {
            // An argument whose Kind is Local or Unspecified is first converted from the device's
            // local time.
            DateTime utcTime = utcDateTime.ToUniversalTime();
            DateTime jstTime = utcTime.AddHours(9);
            return jstTime;
        }

        public void SetCurrentTimeForDebug(DateTime? dateTime)
        {
            // Passing null removes the override.
            this.DebugCurrentDateTime = dateTime;
        }
    }
}

/*
 * Monday is 1 and Sunday 7, unlike System.DayOfWeek, where Sunday is 0.
 */
namespace Mana.Model.Schedule
{
    public enum ScheduleRepeatDayOfWeek
    {
        None = 0,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
    }
}

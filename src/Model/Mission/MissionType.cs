/*
 * Mission kinds Normal 1, Daily 2, Limited 3; zero matches none.
 */
namespace Mana.Model.Mission
{
    public enum MissionType
    {
        Normal = 1,
        Daily = 2,
        Limited = 3,
    }
}

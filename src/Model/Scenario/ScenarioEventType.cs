/*
 * Codes 4, 7, 8 and 10 have no member, so those values match nothing here.
 */
namespace Mana.Model.Scenario
{
    public enum ScenarioEventType
    {
        Character = 1,
        Window,
        CurrentWindowText,
        BGM = 5,
        /**
	     * シナリオカメラ
	     */
        ScenarioCamera = 6,

        Other = 9,

        WindowAutoClose = 11,

        CharacterAutoBack = 12,
    }
}

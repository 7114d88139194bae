/*
 * View play mode; Undef is 0, so an unset value is neither Parallel nor Serial.
 */
namespace Mana.Model.Battle.Command
{
    public enum ViewPlayMode
    {
        Undef = 0,
        Parallel = 1,
        Serial = 2,
    }
}

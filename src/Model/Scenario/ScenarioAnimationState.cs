/*
 * States run None 0, PlayReserved 1, PlayCalled 2, PlayEnd 3.
 */
namespace Mana.Model.Scenario
{
    public enum ScenarioAnimationState
    {
        None = 0,
        PlayReserved,
        PlayCalled,
        PlayEnd,
    }
}

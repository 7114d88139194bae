/*
 * Battle is 1 and Scenario 2; zero, the default, names neither.
 */
namespace Mana.Model.Story
{
    public enum StageType
    {
        Battle = 1,
        Scenario
    }
}

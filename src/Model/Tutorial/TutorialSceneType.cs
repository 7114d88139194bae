/*
 * Battle 1, Scenario 2, Gacha 3; zero names no member.
 */
namespace Mana.Model.Tutorial
{
    public enum TutorialSceneType
    {
        Battle = 1,

        Scenario,

        Gacha,
    }
}

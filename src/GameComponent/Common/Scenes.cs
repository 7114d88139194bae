/*
 * Names the application's scenes, menu, battle and test scenes among them, in one enum.
 */
namespace Mana.GameComponent.Common
{
    public enum Scenes
    {
        Title,
        Gacha,
        Deck,
        Story,
        Scenario,
        Colosseum,
        Casual,
        MainMenu,
        Battle,
        PreProcess,
        TestNetwork,
        TestPrivateMatch,
        Mission,
        Arena
    }
}

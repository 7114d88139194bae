/*
 * Main menu entries for the story, casual, colosseum and arena modes.
 */
namespace Mana.GameComponent.MainMenu.UI
{
    public enum MainItemType
    {
        Story,
        Casual,
        Colosseum,
        Arena,
    }
}

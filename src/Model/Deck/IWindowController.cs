/*
 * Window controller contract that exposes only Hide.
 */
namespace Mana.Model.Deck
{
    public interface IWindowController
    {
        void Hide();
    }
}

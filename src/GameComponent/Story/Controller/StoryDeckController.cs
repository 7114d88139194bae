/*
 * Reads every user deck through the root controller's deck service. Initialize must run first,
 * because the list call goes through the stored root controller.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Deck;

namespace Mana.GameComponent.Story.Controller
{
    /// <summary>
    /// The user's decks for the story deck select.
    /// </summary>
    public class StoryDeckController : GameBehaviour
    {
        private StorySceneController _rootController;

        public void Initialize(StorySceneController rootController)
        {
            _rootController = rootController;
        }

        public List<UserDeck> CreateUserDeckList()
        {
            // ToList gives each caller a list of its own.
            return _rootController.ServiceManager.DeckService.CreateAllUserDeckList().ToList();
        }
    }
}

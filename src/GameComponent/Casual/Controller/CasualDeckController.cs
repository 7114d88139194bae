/*
 * Supplies the casual scene with a list of all user decks, fetched through the root controller's
 * deck service; Initialize must set the root controller before CreateUserDeckList is called.
 */
using System.Collections.Generic;
using Mana.Model.Deck;

namespace Mana.GameComponent.Casual.Controller
{
    public class CasualDeckController : GameBehaviour
    {
        private CasualSceneController _rootController;

        public void Initialize(CasualSceneController rootController)
        {
            _rootController = rootController;
        }

        public List<UserDeck> CreateUserDeckList()
        {
            return _rootController.ServiceManager.DeckService.CreateAllUserDeckList();
        }

    }
}

/*
 * Stores, removes and lists the player's decks through an IUserDeckRepository, which callers can
 * inject and which defaults to UserDeckRepository. Listing wraps each stored model in a UserDeck.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mana.Model.Deck;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;
using MIDEFEN.Repository;

namespace Mana.Service.Deck
{
    public class DeckService
    {
        private IUserDeckRepository _userDeckRepository;

        public DeckService (IUserDeckRepository userDeckRepository = null)
        {
            _userDeckRepository = userDeckRepository ?? new UserDeckRepository();
        }

        #region set
        public void Store(IStorableDaoTransaction tx, UserDeck userDeck)
        {
            _userDeckRepository.Store(userDeck, tx);
        }

        public void Remove(IStorableDaoTransaction tx, uint id)
        {
            _userDeckRepository.Remove(id, tx);
        }

        #endregion
        #region get
        public List<UserDeck> CreateAllUserDeckList()
        {
            List <UserDeckModel> userDeckModelList = _userDeckRepository.CreateAll();

            // Orders by newest LastBattleDateTime first and breaks ties by ascending ID, so decks
            // 5 and 2 with the same time come out as 2, then 5. DateTime.Parse throws on a string
            // it cannot parse, which aborts the whole list.
            return userDeckModelList
                .OrderByDescending (userDeckModel => DateTime.Parse (userDeckModel.LastBattleDateTime))
                .ThenBy (userDeckModel => userDeckModel.ID)
                .Select (userDeckModel => _CreateUserDeck (userDeckModel))
                    .ToList ();
        }

        private UserDeck _CreateUserDeck (UserDeckModel userDeckModel)
        {
            return new UserDeck (userDeckModel);
        }
        #endregion
    }
}

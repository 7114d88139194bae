/*
 * Lists decks as UserDeckModel values, stores a UserDeck and removes a deck by id; both writes go
 * through the caller's transaction.
 */
using System.Collections.Generic;
using MIDEFEN.Repository;
using Mana.Model.Deck;
using Mana.Model.PlayerData;

namespace Mana.Repository.PlayerData
{
    public interface IUserDeckRepository
    {
        List<UserDeckModel> CreateAll();
        void Store(UserDeck userDeck, IStorableDaoTransaction tx);
        void Remove(uint id, IStorableDaoTransaction tx);
    }
}

/*
 * Creates possession data for one card id or as a whole UserCardPossession, and stores a model
 * through the caller's transaction.
 */
using MIDEFEN.Repository;
using Mana.Model.Deck;
using Mana.Model.PlayerData;

namespace Mana.Repository.PlayerData
{
    public interface IUserCardPossessionRepository
    {
        UserCardPossessionModel CreateByCardId(uint cardId);
        UserCardPossession CreateUserCardPossession();
        void Store(UserCardPossessionModel userCardPossessionModel, IStorableDaoTransaction tx);
    }
}

/*
 * Domain event exposing a UserVirtualCurrencyModel to whoever handles it.
 */
using MIDEFEN.DomainEvents;
using Mana.Model.PlayerData;

namespace Mana.Repository.PlayerData
{
    public interface IUpdatedVirtualCurrencyEvent : IDomainEvent
    {
        UserVirtualCurrencyModel UserVirtualCurrencyModel { get; }
    }
}

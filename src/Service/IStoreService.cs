/*
 * Implementations do their work inside the transaction the caller passes in.
 */
using MIDEFEN.Repository;

namespace Mana.Service
{
    public interface IStoreService
    {
        void Execute(IStorableDaoTransaction tx);
    }
}

/*
 * Reads card tribe text master entries and adds BuildAllIndex, reported through an observable
 * Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface ICardTribeTextMasterAccessor : IFlatBuffersAccessor<CardTribeTextMaster, CardTribeTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

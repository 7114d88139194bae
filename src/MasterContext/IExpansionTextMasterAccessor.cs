/*
 * Reads expansion text master entries and adds BuildAllIndex, which completes as an observable
 * Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IExpansionTextMasterAccessor : IFlatBuffersAccessor<ExpansionTextMaster, ExpansionTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

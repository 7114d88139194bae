/*
 * Reads initial deck text master entries and adds BuildAllIndex as an observable Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IInitDeckTextMasterAccessor : IFlatBuffersAccessor<InitDeckTextMaster, InitDeckTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

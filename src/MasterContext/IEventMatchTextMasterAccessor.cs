/*
 * Event match text master accessor with a uint type argument and an observable BuildAllIndex.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IEventMatchTextMasterAccessor : IFlatBuffersAccessor<EventMatchTextMaster, EventMatchTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

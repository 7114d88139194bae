/*
 * Mission text master accessor with a uint type argument and BuildAllIndex returning an
 * observable.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IMissionTextMasterAccessor : IFlatBuffersAccessor<MissionTextMaster, MissionTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

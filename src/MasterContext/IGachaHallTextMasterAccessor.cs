/*
 * Gacha hall text master accessor built on IFlatBuffersAccessor, adding an observable
 * BuildAllIndex.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IGachaHallTextMasterAccessor : IFlatBuffersAccessor<GachaHallTextMaster, GachaHallTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

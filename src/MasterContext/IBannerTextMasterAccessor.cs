/*
 * Banner text master accessor keyed by uint, adding BuildAllIndex that completes as an observable.
 */
using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    public interface IBannerTextMasterAccessor : IFlatBuffersAccessor<BannerTextMaster, BannerTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

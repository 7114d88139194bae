/*
 * Guardian text master accessor with a uint type argument, adding BuildAllIndex as an observable
 * Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IGuardianTextMasterAccessor : IFlatBuffersAccessor<GuardianTextMaster, GuardianTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

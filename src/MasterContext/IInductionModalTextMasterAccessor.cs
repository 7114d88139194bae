/*
 * Induction modal text master accessor over IFlatBuffersAccessor, with BuildAllIndex returning an
 * observable Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IInductionModalTextMasterAccessor : IFlatBuffersAccessor<InductionModalTextMaster, InductionModalTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

/*
 * Card status text master accessor over IFlatBuffersAccessor, adding BuildAllIndex returning an
 * observable Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface ICardStatusTextMasterAccessor : IFlatBuffersAccessor<CardStatusTextMaster, CardStatusTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

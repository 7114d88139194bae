/*
 * Card text master accessor using a uint type argument, with BuildAllIndex returned as an
 * observable Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface ICardTextMasterAccessor : IFlatBuffersAccessor<CardTextMaster, CardTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

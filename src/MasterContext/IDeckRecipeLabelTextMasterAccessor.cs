/*
 * Deck recipe label text master accessor built on IFlatBuffersAccessor, adding BuildAllIndex as an
 * observable Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IDeckRecipeLabelTextMasterAccessor : IFlatBuffersAccessor<DeckRecipeLabelTextMaster, DeckRecipeLabelTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

/*
 * Deck recipe text master accessor with a uint type argument and an observable BuildAllIndex.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IDeckRecipeTextMasterAccessor : IFlatBuffersAccessor<DeckRecipeTextMaster, DeckRecipeTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

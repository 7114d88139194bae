/*
 * Product item set text master accessor over IFlatBuffersAccessor, adding an observable
 * BuildAllIndex.
 */
using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    public interface IProductItemSetTextMasterAccessor : IFlatBuffersAccessor<ProductItemSetTextMaster, ProductItemSetTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

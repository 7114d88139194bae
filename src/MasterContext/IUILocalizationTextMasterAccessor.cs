using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// UILocalizationTextMasterにアクセスするためのクラス;
    /// Localized UI text accessor; BuildAllIndex must complete before any text is looked up.
    /// </summary>
    public interface IUILocalizationTextMasterAccessor : IFlatBuffersAccessor<UILocalizationTextMaster, UILocalizationTextMasterEntry, uint>
    {
        /// <summary>
        /// UILocalizationTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// UILocalizationTextMasterにアクセスするためのクラス;
    /// </summary>
    public interface IUILocalizationTextMasterAccessor : IFlatBuffersAccessor<UILocalizationTextMaster, UILocalizationTextMasterEntry, uint>
    {
        /// <summary>
        /// UILocalizationTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// TipsTextMasterにアクセスするためのクラス;
    /// Tips text accessor; BuildAllIndex must complete before entries are read.
    /// </summary>
    public interface ITipsTextMasterAccessor : IFlatBuffersAccessor<TipsTextMaster, TipsTextMasterEntry, uint>
    {
        /// <summary>
        /// TipsTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

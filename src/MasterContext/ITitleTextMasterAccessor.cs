using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// TitleTextMasterにアクセスするためのクラス;
    /// Title text accessor; wait for BuildAllIndex to complete before lookups.
    /// </summary>
    public interface ITitleTextMasterAccessor : IFlatBuffersAccessor<TitleTextMaster, TitleTextMasterEntry, uint>
    {
        /// <summary>
        /// TitleTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

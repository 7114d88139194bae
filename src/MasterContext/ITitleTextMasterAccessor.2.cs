using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// TitleTextMasterにアクセスするためのクラス;
    /// </summary>
    public interface ITitleTextMasterAccessor : IFlatBuffersAccessor<TitleTextMaster, TitleTextMasterEntry, uint>
    {
        /// <summary>
        /// TitleTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

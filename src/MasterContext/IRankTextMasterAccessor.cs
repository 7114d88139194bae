using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// RankTextMasterにアクセスするためのクラス;
    /// Rank text accessor; its indexes are built by BuildAllIndex before use.
    /// </summary>
    public interface IRankTextMasterAccessor : IFlatBuffersAccessor<RankTextMaster, RankTextMasterEntry, uint>
    {
        /// <summary>
        /// RankTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

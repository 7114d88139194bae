using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// RankMatchTextMasterにアクセスするためのクラス;
    /// Rank match text accessor; wait for BuildAllIndex to complete before reading.
    /// </summary>
    public interface IRankMatchTextMasterAccessor : IFlatBuffersAccessor<RankMatchTextMaster, RankMatchTextMasterEntry, uint>
    {
        /// <summary>
        /// RankMatchTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

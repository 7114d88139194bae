using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// StoryWorldTextMasterにアクセスするためのクラス;
    /// Story world text accessor; its indexes are built by BuildAllIndex before use.
    /// </summary>
    public interface IStoryWorldTextMasterAccessor : IFlatBuffersAccessor<StoryWorldTextMaster, StoryWorldTextMasterEntry, uint>
    {
        /// <summary>
        /// StoryWorldTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

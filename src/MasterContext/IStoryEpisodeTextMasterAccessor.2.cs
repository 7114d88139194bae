using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// StoryEpisodeTextMasterにアクセスするためのクラス;
    /// </summary>
    public interface IStoryEpisodeTextMasterAccessor : IFlatBuffersAccessor<StoryEpisodeTextMaster, StoryEpisodeTextMasterEntry, uint>
    {
        /// <summary>
        /// StoryEpisodeTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

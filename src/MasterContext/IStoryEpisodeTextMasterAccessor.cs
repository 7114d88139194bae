using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// StoryEpisodeTextMasterにアクセスするためのクラス;
    /// Story episode text accessor; lookups require BuildAllIndex to have completed beforehand.
    /// </summary>
    public interface IStoryEpisodeTextMasterAccessor : IFlatBuffersAccessor<StoryEpisodeTextMaster, StoryEpisodeTextMasterEntry, uint>
    {
        /// <summary>
        /// StoryEpisodeTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

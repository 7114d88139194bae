using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// StoryStageTextMasterにアクセスするためのクラス;
    /// Story stage text accessor; wait for BuildAllIndex to complete before lookups.
    /// </summary>
    public interface IStoryStageTextMasterAccessor : IFlatBuffersAccessor<StoryStageTextMaster, StoryStageTextMasterEntry, uint>
    {
        /// <summary>
        /// StoryStageTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

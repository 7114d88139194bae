using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// StoryStageTextMasterにアクセスするためのクラス;
    /// </summary>
    public interface IStoryStageTextMasterAccessor : IFlatBuffersAccessor<StoryStageTextMaster, StoryStageTextMasterEntry, uint>
    {
        /// <summary>
        /// StoryStageTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

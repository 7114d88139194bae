using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// StoryWorldTextMasterにアクセスするためのクラス;
    /// </summary>
    public interface IStoryWorldTextMasterAccessor : IFlatBuffersAccessor<StoryWorldTextMaster, StoryWorldTextMasterEntry, uint>
    {
        /// <summary>
        /// StoryWorldTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// TutorialBattleAnimationTextMasterにアクセスするためのクラス;
    /// Tutorial battle animation text accessor; lookups require BuildAllIndex to have completed
    /// before reading any entry.
    /// </summary>
    public interface ITutorialBattleAnimationTextMasterAccessor : IFlatBuffersAccessor<TutorialBattleAnimationTextMaster, TutorialBattleAnimationTextMasterEntry, uint>
    {
        /// <summary>
        /// TutorialBattleAnimationTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// TutorialBattleAnimationTextMasterにアクセスするためのクラス;
    /// </summary>
    public interface ITutorialBattleAnimationTextMasterAccessor : IFlatBuffersAccessor<TutorialBattleAnimationTextMaster, TutorialBattleAnimationTextMasterEntry, uint>
    {
        /// <summary>
        /// TutorialBattleAnimationTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

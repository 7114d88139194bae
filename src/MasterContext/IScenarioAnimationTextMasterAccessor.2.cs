using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// ScenarioAnimationTextMasterにアクセスするためのクラス;
    /// </summary>
    public interface IScenarioAnimationTextMasterAccessor : IFlatBuffersAccessor<ScenarioAnimationTextMaster, ScenarioAnimationTextMasterEntry, uint>
    {
        /// <summary>
        /// ScenarioAnimationTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// ScenarioAnimationTextMasterにアクセスするためのクラス;
    /// Scenario animation text accessor; lookups require BuildAllIndex to have completed
    /// beforehand.
    /// </summary>
    public interface IScenarioAnimationTextMasterAccessor : IFlatBuffersAccessor<ScenarioAnimationTextMaster, ScenarioAnimationTextMasterEntry, uint>
    {
        /// <summary>
        /// ScenarioAnimationTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

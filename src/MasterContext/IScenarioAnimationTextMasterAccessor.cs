namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Scenario animation text accessor; lookups require BuildAllIndex to have completed
    /// beforehand.
    /// </summary>
    public interface IScenarioAnimationTextMasterAccessor : IFlatBuffersAccessor<ScenarioAnimationTextMaster, ScenarioAnimationTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

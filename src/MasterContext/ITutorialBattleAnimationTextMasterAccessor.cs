namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Tutorial battle animation text accessor; lookups require BuildAllIndex to have completed
    /// before reading any entry.
    /// </summary>
    public interface ITutorialBattleAnimationTextMasterAccessor : IFlatBuffersAccessor<TutorialBattleAnimationTextMaster, TutorialBattleAnimationTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

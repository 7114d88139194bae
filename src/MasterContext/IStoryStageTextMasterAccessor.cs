namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Story stage text accessor; wait for BuildAllIndex to complete before lookups.
    /// </summary>
    public interface IStoryStageTextMasterAccessor : IFlatBuffersAccessor<StoryStageTextMaster, StoryStageTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

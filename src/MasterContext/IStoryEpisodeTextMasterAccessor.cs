namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Story episode text accessor; lookups require BuildAllIndex to have completed beforehand.
    /// </summary>
    public interface IStoryEpisodeTextMasterAccessor : IFlatBuffersAccessor<StoryEpisodeTextMaster, StoryEpisodeTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

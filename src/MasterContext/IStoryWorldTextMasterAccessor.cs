namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Story world text accessor; its indexes are built by BuildAllIndex before use.
    /// </summary>
    public interface IStoryWorldTextMasterAccessor : IFlatBuffersAccessor<StoryWorldTextMaster, StoryWorldTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Title text accessor; wait for BuildAllIndex to complete before lookups.
    /// </summary>
    public interface ITitleTextMasterAccessor : IFlatBuffersAccessor<TitleTextMaster, TitleTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

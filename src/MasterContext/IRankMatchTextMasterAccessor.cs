namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Rank match text accessor; wait for BuildAllIndex to complete before reading.
    /// </summary>
    public interface IRankMatchTextMasterAccessor : IFlatBuffersAccessor<RankMatchTextMaster, RankMatchTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Tips text accessor; BuildAllIndex must complete before entries are read.
    /// </summary>
    public interface ITipsTextMasterAccessor : IFlatBuffersAccessor<TipsTextMaster, TipsTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

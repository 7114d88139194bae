namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Localized UI text accessor; BuildAllIndex must complete before any text is looked up.
    /// </summary>
    public interface IUILocalizationTextMasterAccessor : IFlatBuffersAccessor<UILocalizationTextMaster, UILocalizationTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

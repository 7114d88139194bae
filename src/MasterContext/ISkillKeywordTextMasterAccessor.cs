namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    /// <summary>
    /// Skill keyword text accessor; entries must not be read until BuildAllIndex has completed.
    /// </summary>
    public interface ISkillKeywordTextMasterAccessor : IFlatBuffersAccessor<SkillKeywordTextMaster, SkillKeywordTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

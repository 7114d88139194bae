using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// SkillKeywordTextMasterにアクセスするためのクラス;
    /// Skill keyword text accessor; entries must not be read until BuildAllIndex has completed.
    /// </summary>
    public interface ISkillKeywordTextMasterAccessor : IFlatBuffersAccessor<SkillKeywordTextMaster, SkillKeywordTextMasterEntry, uint>
    {
        /// <summary>
        /// SkillKeywordTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

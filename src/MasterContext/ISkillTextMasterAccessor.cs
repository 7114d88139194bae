using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// SkillTextMasterにアクセスするためのクラス;
    /// Skill text accessor; BuildAllIndex must complete before any lookup by id.
    /// </summary>
    public interface ISkillTextMasterAccessor : IFlatBuffersAccessor<SkillTextMaster, SkillTextMasterEntry, uint>
    {
        /// <summary>
        /// SkillTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// SkillTextMasterにアクセスするためのクラス;
    /// </summary>
    public interface ISkillTextMasterAccessor : IFlatBuffersAccessor<SkillTextMaster, SkillTextMasterEntry, uint>
    {
        /// <summary>
        /// SkillTextMasterEntryのすべてのインデックスをで構築します。
        /// </summary>
        IObservable<Unit> BuildAllIndex();
    }
}

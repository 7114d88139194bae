using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
    /// <summary>
    /// Skill text accessor; BuildAllIndex must complete before any lookup by id.
    /// </summary>
    public interface ISkillTextMasterAccessor : IFlatBuffersAccessor<SkillTextMaster, SkillTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

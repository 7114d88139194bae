/*
 * Reads alliance text master entries through IFlatBuffersAccessor and exposes BuildAllIndex as an
 * observable Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IAllianceTextMasterAccessor : IFlatBuffersAccessor<AllianceTextMaster, AllianceTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

/*
 * Event league text master accessor over IFlatBuffersAccessor, adding BuildAllIndex returned as an
 * observable Unit.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using Mana.Dao.MasterData;
    using UniRx;

    public interface IEventLeagueTextMasterAccessor : IFlatBuffersAccessor<EventLeagueTextMaster, EventLeagueTextMasterEntry, uint>
    {
        IObservable<Unit> BuildAllIndex();
    }
}

/*
 * Turns raw bytes into an EventLeagueTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class EventLeagueTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<EventLeagueTextMaster, EventLeagueTextMasterEntry, uint>, IEventLeagueTextMasterAccessor
	{
		protected override EventLeagueTextMaster Parse(byte[] source)
		{
			return new EventLeagueTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

/*
 * Turns raw bytes into an EventMatchTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class EventMatchTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<EventMatchTextMaster, EventMatchTextMasterEntry, uint>, IEventMatchTextMasterAccessor
	{
		protected override EventMatchTextMaster Parse(byte[] source)
		{
			return new EventMatchTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

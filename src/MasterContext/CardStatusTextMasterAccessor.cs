/*
 * Turns raw bytes into a CardStatusTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class CardStatusTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<CardStatusTextMaster, CardStatusTextMasterEntry, uint>, ICardStatusTextMasterAccessor
	{
		protected override CardStatusTextMaster Parse(byte[] source)
		{
			return new CardStatusTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

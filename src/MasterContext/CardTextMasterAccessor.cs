/*
 * Turns raw bytes into a CardTextMaster through its constructor, as the FlatBuffers accessor base
 * requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class CardTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<CardTextMaster, CardTextMasterEntry, uint>, ICardTextMasterAccessor
	{
		protected override CardTextMaster Parse(byte[] source)
		{
			return new CardTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// Empty action, so subscribers just get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

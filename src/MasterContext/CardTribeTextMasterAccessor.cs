/*
 * Turns raw bytes into a CardTribeTextMaster through its constructor, as the FlatBuffers accessor
 * base requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class CardTribeTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<CardTribeTextMaster, CardTribeTextMasterEntry, uint>, ICardTribeTextMasterAccessor
	{
		protected override CardTribeTextMaster Parse(byte[] source)
		{
			return new CardTribeTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

/*
 * Turns raw bytes into a DeckRecipeLabelTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class DeckRecipeLabelTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<DeckRecipeLabelTextMaster, DeckRecipeLabelTextMasterEntry, uint>, IDeckRecipeLabelTextMasterAccessor
	{
		protected override DeckRecipeLabelTextMaster Parse(byte[] source)
		{
			return new DeckRecipeLabelTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

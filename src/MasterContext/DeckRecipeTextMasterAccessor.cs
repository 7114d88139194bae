/*
 * Turns raw bytes into a DeckRecipeTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class DeckRecipeTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<DeckRecipeTextMaster, DeckRecipeTextMasterEntry, uint>, IDeckRecipeTextMasterAccessor
	{
		protected override DeckRecipeTextMaster Parse(byte[] source)
		{
			return new DeckRecipeTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

/*
 * Turns raw bytes into a StoryWorldTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class StoryWorldTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<StoryWorldTextMaster, StoryWorldTextMasterEntry, uint>, IStoryWorldTextMasterAccessor
	{
		protected override StoryWorldTextMaster Parse(byte[] source)
		{
			return new StoryWorldTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

/*
 * Turns raw bytes into a StoryStageTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class StoryStageTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<StoryStageTextMaster, StoryStageTextMasterEntry, uint>, IStoryStageTextMasterAccessor
	{
		protected override StoryStageTextMaster Parse(byte[] source)
		{
			return new StoryStageTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

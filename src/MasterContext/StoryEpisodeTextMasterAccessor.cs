/*
 * Turns raw bytes into a StoryEpisodeTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class StoryEpisodeTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<StoryEpisodeTextMaster, StoryEpisodeTextMasterEntry, uint>, IStoryEpisodeTextMasterAccessor
	{
		protected override StoryEpisodeTextMaster Parse(byte[] source)
		{
			return new StoryEpisodeTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

/*
 * Turns raw bytes into a ScenarioAnimationTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class ScenarioAnimationTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<ScenarioAnimationTextMaster, ScenarioAnimationTextMasterEntry, uint>, IScenarioAnimationTextMasterAccessor
	{
		protected override ScenarioAnimationTextMaster Parse(byte[] source)
		{
			return new ScenarioAnimationTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers receive one Unit and then completion, both on
			// the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

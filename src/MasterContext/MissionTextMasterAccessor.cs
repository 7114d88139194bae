/*
 * Turns raw bytes into a MissionTextMaster through its constructor, as the FlatBuffers accessor
 * base requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class MissionTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<MissionTextMaster, MissionTextMasterEntry, uint>, IMissionTextMasterAccessor
	{
		protected override MissionTextMaster Parse(byte[] source)
		{
			return new MissionTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

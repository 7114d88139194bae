/*
 * Turns raw bytes into an AllianceTextMaster through its constructor, as the FlatBuffers accessor
 * base requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class AllianceTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<AllianceTextMaster, AllianceTextMasterEntry, uint>, IAllianceTextMasterAccessor
	{
		protected override AllianceTextMaster Parse(byte[] source)
		{
			return new AllianceTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

/*
 * Turns raw bytes into a GuardianTextMaster through its constructor, as the FlatBuffers accessor
 * base requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class GuardianTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<GuardianTextMaster, GuardianTextMasterEntry, uint>, IGuardianTextMasterAccessor
	{
		protected override GuardianTextMaster Parse(byte[] source)
		{
			return new GuardianTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

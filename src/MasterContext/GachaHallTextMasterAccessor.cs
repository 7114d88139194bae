/*
 * Turns raw bytes into a GachaHallTextMaster through its constructor, as the FlatBuffers accessor
 * base requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class GachaHallTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<GachaHallTextMaster, GachaHallTextMasterEntry, uint>, IGachaHallTextMasterAccessor
	{
		protected override GachaHallTextMaster Parse(byte[] source)
		{
			return new GachaHallTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

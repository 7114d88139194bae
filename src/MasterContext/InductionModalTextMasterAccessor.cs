/*
 * Turns raw bytes into an InductionModalTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class InductionModalTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<InductionModalTextMaster, InductionModalTextMasterEntry, uint>, IInductionModalTextMasterAccessor
	{
		protected override InductionModalTextMaster Parse(byte[] source)
		{
			return new InductionModalTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

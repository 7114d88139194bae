/*
 * Turns raw bytes into an ExpansionTextMaster through its constructor, as the FlatBuffers accessor
 * base requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class ExpansionTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<ExpansionTextMaster, ExpansionTextMasterEntry, uint>, IExpansionTextMasterAccessor
	{
		protected override ExpansionTextMaster Parse(byte[] source)
		{
			return new ExpansionTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

/*
 * Turns raw bytes into an InitDeckTextMaster through its constructor, as the FlatBuffers accessor
 * base requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class InitDeckTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<InitDeckTextMaster, InitDeckTextMasterEntry, uint>, IInitDeckTextMasterAccessor
	{
		protected override InitDeckTextMaster Parse(byte[] source)
		{
			return new InitDeckTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

/*
 * Turns raw bytes into a TipsTextMaster through its constructor, as the FlatBuffers accessor base
 * requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class TipsTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<TipsTextMaster, TipsTextMasterEntry, uint>, ITipsTextMasterAccessor
	{
		protected override TipsTextMaster Parse(byte[] source)
		{
			return new TipsTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// Empty action, so subscribers just get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

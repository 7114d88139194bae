/*
 * Turns raw bytes into a BannerTextMaster through its constructor, as the FlatBuffers accessor
 * base requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class BannerTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<BannerTextMaster, BannerTextMasterEntry, uint>, IBannerTextMasterAccessor
	{
		protected override BannerTextMaster Parse(byte[] source)
		{
			return new BannerTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

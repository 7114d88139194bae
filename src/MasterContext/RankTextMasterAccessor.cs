/*
 * Turns raw bytes into a RankTextMaster through its constructor, as the FlatBuffers accessor base
 * requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class RankTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<RankTextMaster, RankTextMasterEntry, uint>, IRankTextMasterAccessor
	{
		protected override RankTextMaster Parse(byte[] source)
		{
			return new RankTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// Empty action, so subscribers just get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

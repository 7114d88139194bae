/*
 * Turns raw bytes into a RankMatchTextMaster through its constructor, as the FlatBuffers accessor
 * base requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class RankMatchTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<RankMatchTextMaster, RankMatchTextMasterEntry, uint>, IRankMatchTextMasterAccessor
	{
		protected override RankMatchTextMaster Parse(byte[] source)
		{
			return new RankMatchTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

/*
 * Turns raw bytes into a SkillTextMaster through its constructor, as the FlatBuffers accessor base
 * requires.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class SkillTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<SkillTextMaster, SkillTextMasterEntry, uint>, ISkillTextMasterAccessor
	{
		protected override SkillTextMaster Parse(byte[] source)
		{
			return new SkillTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// Empty action, so subscribers just get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

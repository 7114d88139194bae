/*
 * Turns raw bytes into a SkillKeywordTextMaster through its constructor, for the FlatBuffers
 * accessor base it extends.
 */
using Mana.Dao.MasterData;
using UniRx;

namespace Mana.MasterContext
{
	public class SkillKeywordTextMasterAccessor : MIDEFEN.Repository.FlatBuffersAccessorBase<SkillKeywordTextMaster, SkillKeywordTextMasterEntry, uint>, ISkillKeywordTextMasterAccessor
	{
		protected override SkillKeywordTextMaster Parse(byte[] source)
		{
			return new SkillKeywordTextMaster(source);
		}

		public IObservable<Unit> BuildAllIndex()
		{
			// The action is empty, so subscribers get one Unit and completion on the main thread.
			return Observable.Start(() => { }).ObserveOnMainThread();
		}
	}
}

using System;
using MIDEFEN.Repository;
using Mana.Model.Story;
using Mana.Service.Story;

namespace Mana.Service.Scenario
{
	/// <summary>
	/// シナリオステージのクリアを保存する。A scenario stage has no battle to lose: reaching its
	/// end clears it, with the same first-clear, world and episode release rules as a story
	/// stage.
	/// </summary>
	public class ScenarioResultService : StoryResultService
	{
		public StoryResult StoreScenarioStageClear(IStorableDaoTransaction tx, uint stageId, DateTime now)
		{
			return StoreStoryClear(tx, stageId, now);
		}
	}
}

/*
 * Stores a story stage clear only when the battle was won. A loss returns a result built from
 * false, false, 0u and null without writing anything.
 */
using System;

using Mana.Model.Story;
using Mana.Service.Story;

namespace Mana.Service.Battle.StoryBattle
{
	public class BattleStoryResultService : StoryResultService
	{
		public BattleStoryResultService()
		{
		}

		public StoryResult StoreBattleStageClear(MIDEFEN.Repository.IStorableDaoTransaction tx, bool isWon, uint stageId, DateTime now)
		{
			if (!isWon)
			{
				return new StoryResult(false, false, 0u, null);
			}

			return this.StoreStoryClear(tx, stageId, now);
		}
	}
}

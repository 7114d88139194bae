/*
 * Holds one finished arena challenge: its win and loss totals, the guardian picked and the card
 * ids, all set once through the constructor.
 */
namespace Mana.Model.PlayerData
{
	// アリーナ挑戦の履歴
	public class UserArenaChallengeHistoryModel
	{
		public UserArenaChallengeHistoryModel()
		{
		}

		public UserArenaChallengeHistoryModel(uint id, int winCount, int loseCount, uint guardianId, uint[] cardIds)
		{
			ID = id;
			WinCount = winCount;
			LoseCount = loseCount;
			GuardianId = guardianId;
			CardIds = cardIds;
		}

		public uint ID { get; private set; }

		public int WinCount { get; private set; }

		public int LoseCount { get; private set; }

		public uint GuardianId { get; private set; }

		public uint[] CardIds { get; private set; }
	}
}

/*
 * Holds the player's current arena challenge as values fixed by the constructor, and derives
 * whether it has ended with rewards to claim. CanGetReward is the only logic here, and it reads
 * the cap values from Config.Arena each time it is read.
 */
namespace Mana.Model.PlayerData
{
	// アリーナ挑戦中の状態
	public class UserArenaChallengeModel
	{
		public UserArenaChallengeModel()
		{
		}

		public UserArenaChallengeModel(uint id, bool isEntered, bool isRetired, bool isReceivedBanCardCompensation, int winCount, int loseCount, uint guardianId, uint[] cardIds, uint[] opponentUserIds, string entryDateTime)
		{
			ID = id;
			IsEntered = isEntered;
			IsRetired = isRetired;
			IsReceivedBanCardCompensation = isReceivedBanCardCompensation;
			WinCount = winCount;
			LoseCount = loseCount;
			GuardianId = guardianId;
			CardIds = cardIds;
			OpponentUserIds = opponentUserIds;
			EntryDateTime = entryDateTime;
		}

		public uint ID { get; private set; }

		public bool IsEntered { get; private set; }

		public bool IsRetired { get; private set; }

		public bool IsReceivedBanCardCompensation { get; private set; }

		public int WinCount { get; private set; }

		public int LoseCount { get; private set; }

		public uint GuardianId { get; private set; }

		public uint[] CardIds { get; private set; }

		public uint[] OpponentUserIds { get; private set; }

		/// <summary>
		/// The entry time is kept as text and is never parsed in this class.
		/// </summary>
		public string EntryDateTime { get; private set; }

		/// <summary>
		/// The challenge is over and its rewards wait: entered, and retired or at the win or loss cap.
		/// </summary>
		public bool CanGetReward
		{
			// With IsEntered false the result is false whatever the counts. The caps are compared
			// with >=, so a count past a cap still counts as reaching it.
			get { return IsEntered && (IsRetired || WinCount >= Config.Arena.WIN_COUNT_CAP || LoseCount >= Config.Arena.LOSE_COUNT_CAP); }
		}
	}
}

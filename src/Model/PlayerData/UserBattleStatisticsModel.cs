/*
 * Holds one guardian's battle count and win count for the player, set once by the constructor.
 * Nothing here derives a win rate or checks WinNum against BattleNum.
 */
namespace Mana.Model.PlayerData
{
	// 守護獣ごとの対戦統計
	public class UserBattleStatisticsModel
	{
		public UserBattleStatisticsModel()
		{
		}

		public UserBattleStatisticsModel(uint id, uint guardianID, int battleNum, int winNum)
		{
			ID = id;
			GuardianID = guardianID;
			BattleNum = battleNum;
			WinNum = winNum;
		}

		public uint ID { get; private set; }

		public uint GuardianID { get; private set; }

		public int BattleNum { get; private set; }

		public int WinNum { get; private set; }
	}
}

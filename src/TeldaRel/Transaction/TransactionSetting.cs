namespace TeldaRel.Transaction
{
	/// <summary>
	/// How player data is kept: the player tables and whether they are saved on the Sakasho server.
	/// </summary>
	public static class TransactionSetting
	{
		/// <summary>
		/// Whether transactions save to the Sakasho server (the stand-in server in this build).
		/// </summary>
		public static bool UseSakasho = true;

		/// <summary>
		/// Appended to a table's class name to name its player data on the server.
		/// </summary>
		public static string PlayerClassPrefix = string.Empty;

		/// <summary>
		/// The player data tables, by full class name.
		/// </summary>
		public static readonly string[] PlayerClassFullNames = new string[]
		{
			"Mana.Dao.PlayerData.UserArenaChallengeData",
			"Mana.Dao.PlayerData.UserArenaChallengeHistoryData",
			"Mana.Dao.PlayerData.UserArenaPickCardData",
			"Mana.Dao.PlayerData.UserArenaPickGuardianData",
			"Mana.Dao.PlayerData.UserArenaTotalStatisticsData",
			"Mana.Dao.PlayerData.UserBattleStatisticsData",
			"Mana.Dao.PlayerData.UserCardPossessionData",
			"Mana.Dao.PlayerData.UserCheckedRecipeData",
			"Mana.Dao.PlayerData.UserDeckData",
			"Mana.Dao.PlayerData.UserEventMatchData",
			"Mana.Dao.PlayerData.UserExecutedGachaData",
			"Mana.Dao.PlayerData.UserItemData",
			"Mana.Dao.PlayerData.UserMatchingAdjustData",
			"Mana.Dao.PlayerData.UserMissionData",
			"Mana.Dao.PlayerData.UserNewsReadLogData",
			"Mana.Dao.PlayerData.UserProfileData",
			"Mana.Dao.PlayerData.UserRankMatchData",
			// UserRankingScoreData is out of the build until the DAO base has SetDirty and Dao.GetInstance<T> (see Mana.csproj).
			"Mana.Dao.PlayerData.UserSNSMigrationData",
			"Mana.Dao.PlayerData.UserStoryProgressData",
			"Mana.Dao.PlayerData.UserTimeLimitedSaleGachaData",
			"Mana.Dao.PlayerData.UserTitleData",
			"Mana.Dao.PlayerData.UserTutorialProgressData",
			"Mana.Dao.PlayerData.UserUsableGuardianData",
			"Mana.Dao.PlayerData.UserVirtualCurrencyData",
		};
	}
}

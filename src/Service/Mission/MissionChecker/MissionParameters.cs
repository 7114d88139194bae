/*
 * Defines the event objects passed to MissionCheckerFactory.Create, one class per condition, each
 * holding values set once in its constructor. The checker for a condition casts the parameter to
 * its class, so the class passed must match the condition. SellCard, SNSMigrate and EnterArena
 * carry no data because their checkers count one per event.
 */
using Mana.Model.Battle;
using Mana.Model.Battle.MissionLog;
using Mana.Model.Card;
using Mana.Model.Deck;

namespace Mana.Service.Mission.MissionChecker
{
	/// <summary>デッキを保存した</summary>
	public class DeckSaveMissionParameter : IMissionCheckerParameter
	{
		public DeckSaveMissionParameter(UserDeck userDeck) { UserDeck = userDeck; }
		public UserDeck UserDeck { get; private set; }
	}

	/// <summary>ダストを獲得した</summary>
	public class TotalGetDustMissionParameter : IMissionCheckerParameter
	{
		/// <summary>
		/// The TotalGetDust checker adds this as is; a negative amount counts as 0 because
		/// CountMissionChecker clamps at 0.
		/// </summary>
		public TotalGetDustMissionParameter(int dustNum) { DustNum = dustNum; }
		public int DustNum { get; private set; }
	}

	/// <summary>カードを売却した</summary>
	public class SellCardMissionParameter : IMissionCheckerParameter
	{
	}

	/// <summary>カードを獲得した (枚数と、獲得前の所持)</summary>
	public class CardGetMissionParameter : IMissionCheckerParameter
	{
		/// <summary>
		/// The CardGet checker adds num when the mission's arg matches the card's rarity.
		/// </summary>
		public CardGetMissionParameter(CardInfo cardInfo, int num, UserCardPossession possessionBefore)
		{
			CardInfo = cardInfo;
			Num = num;
			PossessionBefore = possessionBefore;
		}
		public CardInfo CardInfo { get; private set; }
		public int Num { get; private set; }
		public UserCardPossession PossessionBefore { get; private set; }
	}

	/// <summary>ガチャを引いた</summary>
	public class GachaExecuteMissionParameter : IMissionCheckerParameter
	{
		/// <summary>
		/// IsFree selects "free" or "paid", the value GachaExecute missions are matched against.
		/// </summary>
		public GachaExecuteMissionParameter(bool isFree, uint gachaHallId) { IsFree = isFree; GachaHallId = gachaHallId; }
		public bool IsFree { get; private set; }
		public uint GachaHallId { get; private set; }
	}

	/// <summary>ランクに到達した</summary>
	public class RankUpMissionParameter : IMissionCheckerParameter
	{
		/// <summary>
		/// A reach value: missions move up to this rank, never down.
		/// </summary>
		public RankUpMissionParameter(uint rank) { Rank = rank; }
		public uint Rank { get; private set; }
	}

	/// <summary>連勝数に到達した</summary>
	public class ContinuousWinNumMissionParameter : IMissionCheckerParameter
	{
		/// <summary>
		/// ContinuousWinNum missions compare battleType as an integer with their arg and take
		/// continuousWinNum as the highest run reached.
		/// </summary>
		public ContinuousWinNumMissionParameter(BattleType battleType, int continuousWinNum) { BattleType = battleType; ContinuousWinNum = continuousWinNum; }
		public BattleType BattleType { get; private set; }
		public int ContinuousWinNum { get; private set; }
	}

	/// <summary>ステージをクリアした</summary>
	public class StageClearMissionParameter : IMissionCheckerParameter
	{
		/// <summary>
		/// Matched against ConditionArg1 as a decimal string.
		/// </summary>
		public StageClearMissionParameter(uint stageId) { StageId = stageId; }
		public uint StageId { get; private set; }
	}

	/// <summary>SNS連携 (引き継ぎ設定) をした</summary>
	public class SNSMigrateMissionParameter : IMissionCheckerParameter
	{
	}

	/// <summary>アリーナに参加した</summary>
	public class EnterArenaMissionParameter : IMissionCheckerParameter
	{
	}

	/// <summary>バトルをプレイした (チュートリアルバトルも)</summary>
	public class BattlePlayMissionParameter : IMissionCheckerParameter
	{
		/// <summary>
		/// Sent for both BattlePlay and TutorialBattlePlay; the BattlePlay checker reads only the
		/// battle type.
		/// </summary>
		public BattlePlayMissionParameter(BattleType battleType, bool isWon) { BattleType = battleType; IsWon = isWon; }
		public BattleType BattleType { get; private set; }
		public bool IsWon { get; private set; }
	}

	/// <summary>バトル中にしたこと (与ダメージ、回復、ドロー、使用・破壊したカード)</summary>
	public class BattleMissionLogMissionParameter : IMissionCheckerParameter
	{
		/// <summary>
		/// One object serves all eight log conditions that BattleMissionCheckService checks, and
		/// each condition reads its own part of the log.
		/// </summary>
		public BattleMissionLogMissionParameter(BattleMissionLogModel missionLog) { MissionLog = missionLog; }
		public BattleMissionLogModel MissionLog { get; private set; }
	}
}

/*
 * Runs arena random matching. At setup it builds the matching logic and fills the matching modal
 * with tips. It then starts a search using the player's deck, profile, rate and win/lose record,
 * with timeouts and rate-expansion limits taken from arena master data where present. If the
 * search times out, it builds a battle against a randomly chosen CPU user and CPU deck and
 * switches straight to the battle scene. Inputs arrive through _matchingParamDictionary, keyed by
 * MatchingParamKey names, and the rate comes back from the matching logic's message parameters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mana.GameComponent.BattleNetwork;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Matching;
using Mana.Library;
using Mana.Model;
using Mana.Model.Arena;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Model.SceneParameter;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Service.Arena;
using Mana.Service.Colosseum.Manager;
using Mana.Service.Deck;
using UnityEngine;

namespace Mana.GameComponent.Arena.Controller
{
	/// <summary>
	/// 闘技場用のマッチングコントローラ
	/// </summary>
	public class ArenaMatchingController : RandomMatchingControllerBase<ArenaMatchingLogic>
	{
		/// <summary>
		/// 通信タイムアウト（デフォルト値）
		/// </summary>
		private const double DEFAULT_MSEC_TIMEOUT = 60000d;

		/// <summary>
		/// 対戦相手のクラスタ待ち時のタイムアウト
		/// </summary>
		private const float DEFAULT_WAITING_IN_ROOM_MSEC_TIMEOUT = 5000f;

		/// <summary>
		/// 対戦相手のレートの拡張範囲
		/// </summary>
		private const int DEFAULT_RATE_EXPANSION_RANGE = 3;

		/// <summary>
		/// Fallback for how many times the rate range may be widened when
		/// ExpansionRateRangeRepeatNum is absent from master data.
		/// </summary>
		private int DEFAULT_EXPANSION_RATE_RANGE_REPEAT_NUM = 12;

		/// <summary>
		/// Never assigned here, so it is zero, and no matched users are excluded unless
		/// ExcludedMatchedUserNum is set in master data.
		/// </summary>
		private int DEFAULT_EXCLUDED_MATCHED_USER_NUM;

		private TipsRepository _tipsRepository;

		private ArenaVariousRepository _arenaVariousRepository;

		private UserArenaChallengeRepository _userArenaChallengeRepository;
		/// <summary>
		/// 継承クラス内で初期化処理を実装する
		/// 継承クラス内でInstance生成後に呼ばれる
		/// </summary>
		protected override void _Initialize()
		{
			// The logic receives this controller as well as the realtime network client.
			_matchingLogic = new ArenaMatchingLogic(_realtimeNet, this);

			_tipsRepository = new TipsRepository(MasterContextMap.Default);
			_arenaVariousRepository = new ArenaVariousRepository();
			_userArenaChallengeRepository = new UserArenaChallengeRepository();

			var tipsList = _tipsRepository.CreateAvailableTipsList();

			_modalWindowManager
				.Get<CommonMatchingModalWindow>()
				.InitializeTipsList(tipsList)
				;
		}

		/// <summary>
		/// マッチングを開始する
		/// </summary>
		protected override void _ExecuteMatchingLogic()
		{

			// These casts assume the caller stored each entry with exactly this type.
			var userProfile = (UserProfile)_matchingParamDictionary[MatchingParamKey.UserProfile.ToString()];
			var rate = (int)_matchingParamDictionary[MatchingParamKey.ArenaRate.ToString()];
			var matchedUserIdList = (List<uint>)_matchingParamDictionary[MatchingParamKey.ArenaMatchedUserIdList.ToString()];

			var userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();

			_winNum = userArenaChallengeModel.WinCount;
			_loseNum = userArenaChallengeModel.LoseCount;

			var defaultMsecTimeout = DEFAULT_MSEC_TIMEOUT;
			// Each setting below takes the first master row of its type and parses Value1,
			// otherwise keeping the constant default. The two timeouts parse with the invariant
			// culture so that a decimal point reads the same under any device locale.
			var defaultMsecTimeoutData = _arenaVariousRepository.CreateByType(ArenaVariousType.MatchingDefaultMsecTimeout).FirstOrDefault();
			if (defaultMsecTimeoutData != null)
			{
				defaultMsecTimeout = double.Parse(defaultMsecTimeoutData.Value1, CultureInfo.InvariantCulture);
			}

			var defaultWaitingInRoomMsecTimeout = DEFAULT_WAITING_IN_ROOM_MSEC_TIMEOUT;
			var defaultWaitingInRoomMsecTimeoutData = _arenaVariousRepository.CreateByType(ArenaVariousType.MatchingWaitingInRoomMsecTimeout).FirstOrDefault();
			if (defaultWaitingInRoomMsecTimeoutData != null)
			{
				defaultWaitingInRoomMsecTimeout = float.Parse(defaultWaitingInRoomMsecTimeoutData.Value1, CultureInfo.InvariantCulture);
			}

			var rateExpansionRange = DEFAULT_RATE_EXPANSION_RANGE;
			var rateExpansionRangeData = _arenaVariousRepository.CreateByType(ArenaVariousType.RateExpansionRange).FirstOrDefault();
			if (rateExpansionRangeData != null)
			{
				rateExpansionRange = int.Parse(rateExpansionRangeData.Value1);
			}

			int expansionRateRangeRepeatNum = DEFAULT_EXPANSION_RATE_RANGE_REPEAT_NUM;
			var expansionRateRangeRepeatNumData = _arenaVariousRepository.CreateByType(ArenaVariousType.ExpansionRateRangeRepeatNum).FirstOrDefault();
			if (expansionRateRangeRepeatNumData != null)
			{
				expansionRateRangeRepeatNum = int.Parse(expansionRateRangeRepeatNumData.Value1);
			}

			int excludedMatchedUserNum = DEFAULT_EXCLUDED_MATCHED_USER_NUM;
			var excludedMatchedUserNumData = _arenaVariousRepository.CreateByType(ArenaVariousType.ExcludedMatchedUserNum).FirstOrDefault();
			if (excludedMatchedUserNumData != null)
			{
				excludedMatchedUserNum = int.Parse(excludedMatchedUserNumData.Value1);
			}

			_matchingLogic.SetupMatchingParams(_userDeck, _battleType, userProfile, _winNum, _loseNum, new Rate(rate));
			// Reversing and then taking the count keeps the last entries of the list, last first.
			// For example, with ids [5, 7, 9] and a count of 2, users 9 and 7 are excluded.
			_matchingLogic.StartMatching(defaultMsecTimeout, defaultWaitingInRoomMsecTimeout, rateExpansionRange,
				expansionRateRangeRepeatNum, matchedUserIdList.AsEnumerable().Reverse().Take(excludedMatchedUserNum).ToList());
		}

		/// <summary>
		/// タイムアウト時の挙動、ダミー戦闘データを作成する
		/// </summary>
		protected override void _OnTimeout()
		{
			_SwitchCPU();
		}

		/// <summary>
		/// バトルシーンへ遷移
		/// </summary>
		private void _SwitchCPU()
		{

			State = PvPViewState.MatchingState.Found;

			var cpuService = new ColosseumServiceManager();
			cpuService.Initialize();

			// The CPU user (name, title, AI) and the CPU deck are drawn independently, so the deck
			// is not tied to the chosen CPU.
			var pvpCpuUser = cpuService.PvpCpuService.SearchRandomCpuUser();
			MANA_ASSERT.IsNotNull(pvpCpuUser, "PvpCpuUser is null");
			var pvpCpu = pvpCpuUser.PvpCpuModel;

			var arenaCpuDeckService = new ArenaCpuDeckService();
			var arenaCpuDeck = arenaCpuDeckService.SearchRandomCpuDeck();
			MANA_ASSERT.IsNotNull(arenaCpuDeck, "ArenaCpuDeckModel is null");
			var arenaCpuDeckModel = arenaCpuDeck.ArenaCpuDeckModel;

			// The CPU opponent uses user id 0, which also feeds the first-attacker choice below.
			var opponentUserId = 0u;

			//auto Deck
			const int defaultUserDeckId = 0;
			const string defaultUserDeckName = "";

			var userDeckAuto = new UserDeck(
				id: defaultUserDeckId,
				name: defaultUserDeckName,
				guardianId: arenaCpuDeckModel.GuardianId,
				cardIdList: arenaCpuDeckModel.CardIds.ToList()
			);
			// Banned cards are replaced in both decks before their card ids are copied into the
			// battle parameters.
			userDeckAuto.CheckBanCardAndReplace();
			var userDeckAutoCardIdList = userDeckAuto.CardIdList.ToList();
			var userDeckAutoGuardian = new GuardianService().CreateById(arenaCpuDeckModel.GuardianId);

			var userProfileService = new UserProfileService();
			var userProfile = userProfileService.CreateCurrentUserProfile();
			var userProfileId = userProfile.UserProfileModel.SakashoUserId;

			//player Deck
			var userDeckPlayer = _userDeck;
			userDeckPlayer.CheckBanCardAndReplace();
			var userDeckPlayerCardIdList = userDeckPlayer.CardIdList.ToList();
			var userDeckPlayerGuardian = new GuardianService().CreateById(_userDeck.GuardianId);

			// The rate the matching logic last used becomes the player's rate; the CPU gets rate 0
			// and no win/lose record. Random.Range with int bounds excludes the upper bound, so
			// seeds run from 0 to int.MaxValue - 1. The first attacker is a coin flip between the
			// player and id 0.
			var rate = (Rate)_matchingLogic.GetMessageParams()["rate"];
			// The CPU side has no rank, and each side draws its own battle random seed here.
			var battleSceneParam = new BattleSceneParam(
				battleType: _battleType,
				selfUserId: userProfileId,
				opponentUserId: opponentUserId,
				selfCardIs: userDeckPlayerCardIdList.ToArray(),
				opponentCardIds: userDeckAutoCardIdList.ToArray(),
				selfGuardian: userDeckPlayerGuardian,
				opponentGuardian: userDeckAutoGuardian,
				selfHp: Config.INITIAL_LIFE,
				opponentHp: Config.INITIAL_LIFE,
				selfUserName: userProfile.UserProfileModel.UserName,
				opponentUserName: pvpCpu.CpuName,
				selfTitleName: userProfile.CurrentTitleModel.Name,
				opponentTitleName: pvpCpuUser.CurrentTitleModel.Name,
				selfRankId: 0u,
				opponentRankId: 0u,
				selfInternalRandom: UnityEngine.Random.Range(0, int.MaxValue),
				opponentInternalRandom: UnityEngine.Random.Range(0, int.MaxValue),
				selfWinNum: _winNum,
				selfLoseNum: _loseNum,
				opponentWinNum: 0,
				opponentLoseNum: 0,
				firstAttackerUserId: UnityEngine.Random.value < 0.5 ? userProfileId : opponentUserId,
				selfRate: rate,
				opponentRate: new Rate(0)
			);

			var battleName = (string)_matchingParamDictionary[MatchingParamKey.BattleName.ToString()];
			var subBattleName = (string)_matchingParamDictionary[MatchingParamKey.SubBattleName.ToString()];
			battleSceneParam.SetBattleTitle(battleName, subBattleName);

			//背景情報
			var backgroundCandidateList = (List<BattleBackgroundModel>)_matchingParamDictionary[MatchingParamKey.BackgroundCandidateList.ToString()];
			// A background and its BGM are picked at random from the candidate list supplied with
			// the matching parameters.
			var backgroundModel = ListUtil.RandomElementAt(backgroundCandidateList);
			battleSceneParam.SetBackground(backgroundId: backgroundModel.BackgroundId, bgmName: backgroundModel.BgmName);

			//bot 用AILogicのセット
			battleSceneParam.SetAILogic(pvpCpu.AILogicType, pvpCpu.AILogicId);
			// The chosen CPU user's AI logic drives the opponent, and forced CPU mode is turned
			// on.
			battleSceneParam.ChangeForceCPUMode(true);

			SceneSwitcher.SwitchScene(Scenes.Battle, battleSceneParam);
		}
	}
}

/*
 * Chooses which induction modal to show after a story stage clear or a rank match, and records its
 * id on the user profile through the caller's transaction. Later screens read it back with
 * GetCurrentInductionId and clear it with ResetInductionId. A stage clear looks up the modal by
 * the stage ID. A rank match win first starts time-limited gacha sales for qualifying halls, and
 * it returns the rank-up modal only if a new sale was started. A loss checks rank and win-rate
 * thresholds from VariousRepository and the dojo tutorial flags to choose a
 * RankMatchResultConditionId.
 */
using System;
using System.Linq;
using MIDEFEN.Repository;
using Mana.GameComponent.Tutorial;
using Mana.MasterContext;
using Mana.Model;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Story;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Colosseum;
using ModelConstInduction = Mana.Model.Induction;
using static Mana.Model.Config;
using Mana.Framework.GameComponent;
using Mana.Library;
using Mana.Model.Induction;

namespace Mana.Service.Induction
{
	public class InductionService
	{
		private InductionModalRepository _inductionModalRepository;
		private UserProfileRepository _userProfileRepository;
		private VariousRepository _variousRepository;
		private UserStoryProgressRepository _userStoryProgressRepository;
		private GachaHallRepository _gachaHallRepository;
		private UserTimeLimitedSaleGachaRepository _userTimeLimitedSaleGachaRepository;

		public InductionService()
		{
			this._inductionModalRepository = new InductionModalRepository(MasterContextMap.Default);
			this._userProfileRepository = new UserProfileRepository();
			this._variousRepository = new VariousRepository();
			this._userStoryProgressRepository = new UserStoryProgressRepository();
			this._gachaHallRepository = GachaHallRepository.GetRepository();
			this._userTimeLimitedSaleGachaRepository = new UserTimeLimitedSaleGachaRepository();
		}

		public void CheckAndSaveStoryInductionTrigger(StoryStage storyStage, IStorableDaoTransaction tx)
		{
			// The stage's ID is the condition id, so a modal appears only for stages that have an
			// entry under StageClear.
			InductionModalModel model = this._inductionModalRepository.CreateByCondition(ConditionType.StageClear, storyStage.StageModel.ID);
			// 誘導を出す必要があるかチェック
			if (model == null)
				return;

			var profileModel = _userProfileRepository.CreateSingleOrDefault();
			// Without a profile nothing is stored and the trigger is silently dropped.
			if (profileModel == null)
				return;

			profileModel.SetStoryInductionId(model.ID);
			this._userProfileRepository.Store(profileModel, tx);
		}

		public void CheckAndSaveRankMatchResultInductionTrigger(bool isWin, UserRankMatchModel userRankMatchModel, IStorableDaoTransaction tx)
		{
			InductionModalModel model = this._CheckAndGetRankMatchResultInductionModalModel(isWin, userRankMatchModel, tx);
			// 誘導を出す必要があるかチェック
			if (model == null)
				return;

            var profileModel = _userProfileRepository.CreateSingleOrDefault(); // 確実にあるとわかっているのでnullチェック不要
            profileModel.SetRankMatchResultInductionId(model.ID);
            this._userProfileRepository.Store(profileModel, tx);
		}

		private InductionModalModel _CheckAndGetRankMatchResultInductionModalModel(bool isWin, UserRankMatchModel userRankMatchModel, IStorableDaoTransaction tx)
		{
			// 勝った場合ガチャ誘導
			if (isWin)
			{
				// The win path is not read-only: it may store new sale records in tx before
				// deciding whether a modal exists.
				return this._CheckAndGetInductionModalModelForGacha(userRankMatchModel, tx);

			} 

			// 負けた場合道場誘導
			return this._CheckAndGetInductionModalModelForDojo(userRankMatchModel);
		}

		private InductionModalModel _CheckAndGetInductionModalModelForDojo(UserRankMatchModel userRankMatchModel)
		{
			// Both thresholds are read from VariousRepository by key on every call.
			uint _RANKMATCH_RANK_ID_THRESHOLD_TO_DOJO = this._variousRepository.UintValue("RANK_MATCH_RANK_ID_THRESHOLD_TO_DOJO");
			uint _RANKMATCH_WINNING_RATE_THRESHOLD_TO_DOJO = this._variousRepository.UintValue("RANK_MATCH_WINNING_RATE_THRESHOLD_TO_DOJO");

			// The player must be at or above the rank threshold and below the win-rate threshold.
			// With thresholds of rank 10 and rate 50, rank 12 with rate 40 qualifies; rank 12 with
			// rate 60 returns null.
			bool isBeyondRankThreshold = (userRankMatchModel.Rank >= _RANKMATCH_RANK_ID_THRESHOLD_TO_DOJO);
			bool isBelowWinningRateThreshold = userRankMatchModel.GetWinningRate() < _RANKMATCH_WINNING_RATE_THRESHOLD_TO_DOJO;

			var isDojoTarget = (isBeyondRankThreshold && isBelowWinningRateThreshold);
			if (!isDojoTarget)
				return null;


			// If the tutorial flag for the chosen branch is already finished, the value stays
			// Undef and the lookup below is made with Undef.
			RankMatchResultConditionId resultConditionId = RankMatchResultConditionId.Undef;

			// ランク, 勝率 条件を満たした場合誘導を出す
			if (this._IsLoseAndRankAndWinningRateBelowThresholdAndShowedDojoInduction())
			{
				// The flag is marked complete before the modal is fetched, so it is used up even
				// if no modal is configured for that condition.
				if (!TutorialManager.Instance.IsFinished(TutorialManager.TutorialKey.DojoWikiInduction))
				{
					TutorialManager.Instance.CompleteTutorial(TutorialManager.TutorialKey.DojoWikiInduction, isLatest: false);

					// ランク, 勝率 条件を満たしていて, 道場初回誘導を出した場合は道場Wiki誘導
					resultConditionId = RankMatchResultConditionId.LoseAndRankAndWinningRateBelowThresholdAndShowedDojoInduction;
				}
			}
			else if (this._IsLoseAndRankAndWinningRateBelowThresholdAndClearedDojo())
			{
				// This branch is reached only when DojoInduction is not finished, that is, when
				// the configured world was cleared before the first dojo induction was shown.
				if (!TutorialManager.Instance.IsFinished(TutorialManager.TutorialKey.DojoWikiInduction))
				{
					TutorialManager.Instance.CompleteTutorial(TutorialManager.TutorialKey.DojoWikiInduction, isLatest: false);

					// ランク, 勝率 条件を満たしていて, 道場クリア済みの場合には, 道場Wiki入口
					resultConditionId = RankMatchResultConditionId.LoseAndRankAndWinningRateBelowThresholdAndClearedDojo;
				}
			}
			else
			{
				// ランク, 勝率 条件を満たしていて, 道場初回誘導を出していない場合は, 道場初回誘導
				if (!TutorialManager.Instance.IsFinished(TutorialManager.TutorialKey.DojoInduction))
				{
					// Finishing DojoInduction here sends the next qualifying loss to the first
					// branch, which leads to the wiki induction.
					TutorialManager.Instance.CompleteTutorial(TutorialManager.TutorialKey.DojoInduction, isLatest: false);

					resultConditionId = RankMatchResultConditionId.LoseAndRankAndWinningRateBelowThreshold;
				}
			}
			
			// ConditionIdを指定して誘導を取りに行く
			return _inductionModalRepository.CreateByCondition(ConditionType.RankMatchResult, (uint)resultConditionId);
		}

		/// <summary>
		/// Only the DojoInduction tutorial flag is checked; the caller has already checked the rank
		/// and win-rate conditions.
		/// </summary>
		private bool _IsLoseAndRankAndWinningRateBelowThresholdAndShowedDojoInduction()
		{
			return TutorialManager.Instance.IsFinished(TutorialManager.TutorialKey.DojoInduction);
		}

		private bool _IsLoseAndRankAndWinningRateBelowThresholdAndClearedDojo()
		{
			// The world id comes from VariousRepository, and the result is true when that single
			// world counts as cleared.
			uint _RANKMATCH_CLEARED_WORLD_ID_THRESHOLD_TO_DOJO_WIKI = this._variousRepository.UintValue("RANK_MATCH_CLEARED_WORLD_ID_THRESHOLD_TO_DOJO_WIKI");
			// 道場をクリアしている場合
			return _userStoryProgressRepository.IsAllCleared(new uint[] { _RANKMATCH_CLEARED_WORLD_ID_THRESHOLD_TO_DOJO_WIKI }, StoryTargetType.World);

		}

		private InductionModalModel _CheckAndGetInductionModalModelForGacha(UserRankMatchModel userRankMatchModel, IStorableDaoTransaction tx)
		{
			// Set when at least one new sale record is stored; this decides whether the gacha
			// modal is shown.
			var isCreatedUserTimeLimitedSaleGachaModelOnce = false;
			// Halls with a threshold of 0 are skipped, and the rest are kept when their threshold
			// is at or above the user's rank, in ascending order. With thresholds 0, 5, 10 and 20
			// and rank 8, halls 10 and then 20 are processed.
			this._gachaHallRepository.CreateAll()
				.Where(gachaHallModel => gachaHallModel.TimeLimitedSaleRankIdThreshold != 0)
				.OrderBy(gachaHallModel => gachaHallModel.TimeLimitedSaleRankIdThreshold)
				.Where(gachaHallModel => gachaHallModel.TimeLimitedSaleRankIdThreshold >= userRankMatchModel.Rank)
				.ToList()
				.ForEach(gachaHallModel =>
				{
					var userTimeLimitedSaleGachaModel = this._userTimeLimitedSaleGachaRepository.CreateByGachaHallId(gachaHallModel.ID);
					// An existing record is left as it is, so a later win neither restarts nor
					// extends a sale that was already started.
					if (userTimeLimitedSaleGachaModel == null)
					{
						// The expiry is the current UTC time plus TimeLimitedSaleSpan seconds; a
						// span of 86400 gives one day later. It is stored as the string form of
						// that sum.
						var span = TimeSpan.FromSeconds(gachaHallModel.TimeLimitedSaleSpan);
						var unixTime = (TimeManager.Instance.GetCurrentUTCTime() + span).ToString();
						userTimeLimitedSaleGachaModel = new UserTimeLimitedSaleGachaModel(0, gachaHallModel.ID, unixTime);
						this._userTimeLimitedSaleGachaRepository.Store(userTimeLimitedSaleGachaModel, tx);
						isCreatedUserTimeLimitedSaleGachaModelOnce = true;
					}
				});

			// A win that starts no new sale yields no modal, so only the win that first creates a
			// sale shows the gacha induction.
			if (!isCreatedUserTimeLimitedSaleGachaModelOnce)
				return null;

			// ガチャ(0番)モーダルを取得する
            var model = _inductionModalRepository.CreateByCondition(ConditionType.RankMatchResultRankUp, (uint)0); // 0を特別にランクアップを指定しておく
            if (model == null)
                return null;

            return model;
		}

		/// <summary>
		/// A direct lookup by induction id, typically one of the ids returned by
		/// GetCurrentInductionId.
		/// </summary>
		public InductionModalModel CreateInductionModelBy(uint inductionId)
		{
			return _inductionModalRepository.CreateById(inductionId);
		}

		/// <summary>
		/// Returns the stored id for the place, or 0 when there is no profile. The value 0 is also
		/// what ResetInductionId writes.
		/// </summary>
		public uint GetCurrentInductionId(ModelConstInduction.ShowingPlace place)
		{
			var profileModel = this._userProfileRepository.CreateSingleOrDefault();
            if (profileModel != null)
            {
                switch (place)
                {
                    case ShowingPlace.WorldSelect:
                        return profileModel.StoryInductionId;
                    case ShowingPlace.RankMatchResult:
                        return profileModel.RankMatchResultInductionId;
                    default:
                        // After the assertion, the break leads to the final return of 0.
                        MANA_ASSERT.Fail(ErrorCode.UNEXPECTED_VALUE, $"不正な ShowingPlace です: " + place.ToString());
                        break;
                }
            }

			return 0;
		}

		/// <summary>
		/// Writes 0 for the given place and stores the profile in tx. When there is no profile,
		/// nothing happens.
		/// </summary>
		public void ResetInductionId(ModelConstInduction.ShowingPlace place, IStorableDaoTransaction tx)
		{
			var profileModel = this._userProfileRepository.CreateSingleOrDefault();
			if (profileModel != null)
			{
				switch (place)
				{
					case ShowingPlace.WorldSelect:
						profileModel.SetStoryInductionId(0);
						this._userProfileRepository.Store(profileModel, tx);
						break;
					case ShowingPlace.RankMatchResult:
						profileModel.SetRankMatchResultInductionId(0);
						this._userProfileRepository.Store(profileModel, tx);
						break;
					default:
						MANA_ASSERT.Fail(ErrorCode.UNEXPECTED_VALUE, $"不正な ShowingPlace です: " + place.ToString());
						break;
				}
			}
		}
	}
}

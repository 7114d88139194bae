/*
 * Turns a BattleSceneParam into the BattleInitParam the battle scene starts from. Both players are
 * built the same way, each with its own seeded random and card library, and then given their
 * guardian. Initial-placement skills are handed out by player side. The result is then completed
 * with event match and CPU/tutorial data when present. The two repositories are created once in
 * the constructor, and this class only reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Model.SceneParameter;
using Mana.Repository.MasterData;

namespace Mana.Service
{
	public class BattleInitParamService
	{
		protected TutorialBattleAnimationRepository _tutorialBattleAnimationRepository;

		protected CpuManualAIRepository _cpuManualAIRepository;

		public BattleInitParamService()
		{
			this._tutorialBattleAnimationRepository = new TutorialBattleAnimationRepository(MasterContextMap.Default);
			this._cpuManualAIRepository = new CpuManualAIRepository();
		}

		/// <summary>
		/// BattleSceneで必要になるBattleParamを作る.
		/// </summary>
		/// <returns>The battle init parameter.</returns>
		/// <param name="battleSceneParam">Battle scene parameter.</param>
		public BattleInitParam CreateBattleInitParam(BattleSceneParam battleSceneParam)
		{
			// This map is fetched once and put into both users' options, so both sides share the
			// same map.
			var skillKeywordModelMap = Mana.Repository.MasterData.SkillKeywordRepository.GetKeyToSkillKeywordModelMap();

			// プレイヤー側
			var selfUserId = battleSceneParam.SelfUserId;
			// The player is always Side 1 and the opponent Side 2, whichever of them goes first.
			var selfSide = new Side(1, selfUserId);
			var selfOption = new Dictionary<BattleUser.OptionalParams, object>
			{
				{BattleUser.OptionalParams.UserName, battleSceneParam.SelfUserName},
				{BattleUser.OptionalParams.UserTitleName, battleSceneParam.SelfTitleName},
				{BattleUser.OptionalParams.InitialLife, battleSceneParam.SelfHp},
				{BattleUser.OptionalParams.RankId, battleSceneParam.SelfRankId},
				{BattleUser.OptionalParams.Rate, battleSceneParam.SelfRate},
				{BattleUser.OptionalParams.Ranking, battleSceneParam.SelfRanking},
				{BattleUser.OptionalParams.InitialMana, battleSceneParam.SelfInitialMana},
				{BattleUser.OptionalParams.InitialMaxMana, battleSceneParam.SelfInitialMaxMana},
				{BattleUser.OptionalParams.KeyToSkillKeywordModelMap, skillKeywordModelMap},
			};
			var selfUser = this._CreateUser(selfUserId, battleSceneParam.SelfCardIds, battleSceneParam.SelfInternalRandom, selfSide, selfOption);
			selfUser.SetGuardian(battleSceneParam.SelfGuardian);

			// CPU側
			var opponentUserId = battleSceneParam.OpponentUserId;
			var opponentSide = new Side(2, opponentUserId);
			var opponentOption = new Dictionary<BattleUser.OptionalParams, object>
			{
				{BattleUser.OptionalParams.UserName, battleSceneParam.OpponentUserName},
				{BattleUser.OptionalParams.UserTitleName, battleSceneParam.OpponentTitleName},
				{BattleUser.OptionalParams.InitialLife, battleSceneParam.OpponentHp},
				{BattleUser.OptionalParams.RankId, battleSceneParam.OpponentRankId},
				{BattleUser.OptionalParams.Rate, battleSceneParam.OpponentRate},
				{BattleUser.OptionalParams.Ranking, battleSceneParam.OpponentRanking},
				{BattleUser.OptionalParams.InitialMana, battleSceneParam.OpponentInitialMana},
				{BattleUser.OptionalParams.InitialMaxMana, battleSceneParam.OpponentInitialMaxMana},
				{BattleUser.OptionalParams.KeyToSkillKeywordModelMap, skillKeywordModelMap},
			};
			var opponentUser = this._CreateUser(opponentUserId, battleSceneParam.OpponentCardIds, battleSceneParam.OpponentInternalRandom, opponentSide, opponentOption);
			opponentUser.SetGuardian(battleSceneParam.OpponentGuardian);

			// Any FirstAttackerUserId that is not the player's ID makes the opponent go first,
			// including an ID that matches neither user.
			var firstAttackerSide = battleSceneParam.FirstAttackerUserId == selfUserId ? selfSide : opponentSide;

			// 初期配置のスキルを各ユーザーに付与
			if (battleSceneParam.InitPlacementList != null)
			{
				// PlayerSide in the placement list counts from the first attacker, so 0 means
				// whoever goes first. Example: if the opponent goes first, this index is 1. An
				// entry with PlayerSide 1 then goes to the player, one with 0 goes to the
				// opponent, and any value other than this index also goes to the opponent.
				var selfUserPlayerSideIndex = firstAttackerSide.UserId == selfUserId ? 0 : 1;
				// Entries with SkillId 0 are skipped. A null list skips this whole step but is
				// still passed on below.
				battleSceneParam.InitPlacementList
					.Where(initPlacementModel => initPlacementModel.SkillId != 0u)
					.ToList()
					.ForEach(battleUserAbilityInitPlacementModel =>
					{
						var skillId = battleUserAbilityInitPlacementModel.SkillId;
						if (battleUserAbilityInitPlacementModel.PlayerSide == selfUserPlayerSideIndex)
						{
							selfUser.BattleUserAbilityCollection.AddTriggerAbilityBySkillId(skillId, false);
						}
						else
						{
							opponentUser.BattleUserAbilityCollection.AddTriggerAbilityBySkillId(skillId, false);
						}
					});
			}

			// The shared seed is the XOR of both users' seeds, e.g. 5 ^ 3 = 6. It is the same
			// whichever user is self, and equal seeds give 0.
			var battleParam = BattleInitParam.CreateBattleInitParam(selfUser, opponentUser, firstAttackerSide, battleSceneParam.Type, battleSceneParam.SelfInternalRandom ^ battleSceneParam.OpponentInternalRandom, battleSceneParam.BattleName, battleSceneParam.BattleSubName, battleSceneParam.BackgroundId, battleSceneParam.BgmName, battleSceneParam.AILogicType, battleSceneParam.AILogicId, battleSceneParam.CpuBattleModel, battleSceneParam.StoryStage, battleSceneParam.InitPlacementList, battleSceneParam.ForceCPUMode, battleSceneParam.SelfWinNum, battleSceneParam.SelfLoseNum, battleSceneParam.OpponentWinNum, battleSceneParam.OpponentLoseNum);

			// イベントマッチID
			if (battleSceneParam.EventMatchId > 0)
			{
				// This is only set when EventMatchId is above zero.
				battleParam.SetEventMatchId(battleSceneParam.EventMatchId);
			}

            // The CPU model drives this whole block. Animations are looked up by its ID, and the
            // AI type read here is the model's own, not the battleSceneParam.AILogicType passed
            // above.
            if (battleSceneParam.CpuBattleModel != null)
            {
                //チュートリアル用
                battleParam.SetTutorialStepData(battleSceneParam.IsTutorial, battleSceneParam.TutorialStep);
                
                var animationId = battleSceneParam.CpuBattleModel.ID;
                var tutorialBattleAnimationModelList = this._tutorialBattleAnimationRepository.CreateByAnimationId(animationId);
                battleParam.SetTutorialAnimationList(tutorialBattleAnimationModelList);

                var aiLogicType = battleSceneParam.CpuBattleModel.AILogicType;
                var aiLogicId = battleSceneParam.CpuBattleModel.AILogicId;
                // Only Manual loads a CPU action list; every other AI type adds nothing here.
                switch (aiLogicType)
                {
                    case AILogicType.Manual:
                        var cpuManualAIList = this._cpuManualAIRepository.CreateByAILogicId(aiLogicId);
                        battleParam.SetCpuManualAIList(cpuManualAIList);
                        break;
                    default:
                        break;
                }
            }

			return battleParam;
		}

		private BattleUser _CreateUser(uint userId, uint[] cardIds, int randomSeed, Side side, Dictionary<BattleUser.OptionalParams, object> option = null)
		{
			// Each user gets a new System.Random, so the same seed yields the same number sequence
			// for that user.
			var battleUser = BattleUser.Create(userId, side, new System.Random(randomSeed), option);
			battleUser.InitializeLibrary(cardIds);

			return battleUser;
		}
	}
}

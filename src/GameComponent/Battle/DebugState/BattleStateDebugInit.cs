/*
 * Sets up a CPU battle for debugging from a CPU battle master record instead of incoming scene
 * parameters. On entry it builds a `BattleSceneParam` from that record, the first user deck and
 * the current profile, and turns it into init parameters for `BattleGameInfo`. It then creates an
 * initialized CPU mode driven by an evaluation-function AI and hands that mode, together with a
 * new `BattleLogic`, to the scene controller. Finally it initializes the battle UI with the self
 * and opponent users.
 */
using System;
using System.Collections.Generic;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Battle.CPU;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Model.SceneParameter;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Service.Deck;

namespace Mana.GameComponent.Battle.DebugState
{
   public class BattleStateDebugInit : BattleStateInit
   {
      public BattleStateDebugInit()
      {
         stateName = "debugInit";
      }

      protected override void _OnBeginState(string previousPhase)
      {
         // The battle info is fetched before setup, and this same reference is passed to the
         // `BattleLogic`, the CPU mode and the UI.
         _battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
         
         _SetupBattleInfoAndLogic();

         SceneSingleton<BattleUI>.Instance.Initialize(_battleInfo, new List<BattleUser>(){_battleInfo.SelfUser, _battleInfo.OpponentUser});
      }

      private void _SetupBattleInfoAndLogic()
      {
         // The order matters: the scene param comes first, then game info is initialized from the
         // derived init parameters, then the mode and logic are created.
         _battleSceneParam = _GetBattleSceneParam();
         var battleInitParam = new BattleInitParamService().CreateBattleInitParam(_battleSceneParam);
         SceneSingleton<BattleGameInfo>.Instance.InitializeBattleDataByBattleInitParam(battleInitParam);
         var battleMode = _CreateBattleModel(_battleSceneParam);
         SceneSingleton<BattleSceneController>.Instance.SetupBattleModeAndLogic(battleMode, new BattleLogic(_battleInfo));
      }

      private BattleModeBase _CreateBattleModel(BattleSceneParam battleSceneParam)
      {
         var battleMode = _CreateCPUMode(_battleInfo);
         // The mode is initialized before it is returned, so the scene controller receives a mode
         // that is ready to use.
         battleMode.Initialize();
         return battleMode;
      }

      private BattleModeCPU _CreateCPUMode(BattleInfo battleInfo)
      {
         CPUAILogicBase cpuAILogic = new EvaluationFunctionAILogic();
         var battleController = SceneSingleton<BattleSceneController>.Instance;
         // The AI logic is wrapped in a controller bound to the scene controller, and that
         // controller goes into the CPU mode together with the battle info.
         var cpuController = new CPUAIController(battleController, cpuAILogic);
         return new BattleModeCPU(battleInfo, cpuController);
      }
      
      private BattleSceneParam _GetBattleSceneParam()
      {
         // The first stored user deck supplies the fallback cards and guardian, so the repository
         // must return at least one deck or the index access fails.
         var cpuBattleModel = new CpuBattleRepository().CreateById(_editorOnlyBattleId);
         var battleCards = new List<uint>();
         var userDeck = new UserDeckRepository().CreateAll()[0];
         // A null or empty player card list in the record falls back to the user deck's cards.
         if (cpuBattleModel.PlayerCardIds == null || cpuBattleModel.PlayerCardIds.Length <= 0)
         {
            battleCards.AddRange(userDeck.CardIds);
         }
         else
         {
            battleCards.AddRange(cpuBattleModel.PlayerCardIds);
         }
            
         var userDeckModel = new UserDeck(0,String.Empty, 0, 0, battleCards, String.Empty);
         // Each side's cards go through the ban check inside a deck built with zero ids and empty
         // strings, and the card list after the check is what the battle uses.
         userDeckModel.CheckBanCardAndReplace();
         battleCards = new List<uint>(userDeckModel.CardIdList);

         var enemyCards = new List<uint>(cpuBattleModel.EnemyCardIds);
         var enemyDeckModel = new UserDeck(0,String.Empty, 0, 0, enemyCards, String.Empty);
         enemyDeckModel.CheckBanCardAndReplace();
         var enemyCardIdList = new List<uint>(enemyDeckModel.CardIdList);

         // A player guardian id of 0 in the record means the user deck's guardian is used.
         var playerGuardianId = cpuBattleModel.PlayerGuardianId == 0 ? userDeck.GuardianId : cpuBattleModel.PlayerGuardianId;
         var playerGuardianModel = new GuardianService().CreateById(playerGuardianId);
         var enemyGuaridanModel = new GuardianService().CreateById(cpuBattleModel.EnemyGuardianId);
         var userProfileModel = new UserProfileService().CreateCurrentUserProfile();
         var userId = userProfileModel.UserProfileModel.SakashoUserId;
         // The CPU opponent has user id 0, so when the record says the player does not attack
         // first, id 0 becomes the first attacker.
         var opponentUserId = 0u;
         var firstAttackerUserId = cpuBattleModel.IsFirstAttacker ? userId : opponentUserId;
         // The battle is typed as a story battle, which is also the type used to select init
         // placements below. The opponent gets empty strings for its name and title.
         var battleSceneParam = new BattleSceneParam(BattleType.StoryBattle, userId, opponentUserId, battleCards.ToArray(), enemyCardIdList.ToArray(), playerGuardianModel, enemyGuaridanModel, 999, 999, userProfileModel.UserProfileModel.UserName,
            String.Empty, userProfileModel.CurrentTitleModel.Name,
            String.Empty, Config.DEFAULT_RANK_ID, Config.DEFAULT_RANK_ID, 0,
            0, 0, 0, 0, 0, firstAttackerUserId, new Rate(0), new Rate(0));

         var backgroundModel = new BattleBackgroundRepository().CreateById(cpuBattleModel.BackgroundId);
         battleSceneParam.SetBackground(backgroundModel.BackgroundId, backgroundModel.BgmName);

         battleSceneParam.SetCpuBattleModel(cpuBattleModel);
         var matchingParam = new Dictionary<string, object>();

         var initPlacementRepository = new InitPlacementRepository();
         // Placements match when their battle id equals the record's ID and their type is story
         // battle. If none match, `InitPlacementList` is left as the constructor set it.
         var initPlacementList = initPlacementRepository.CreateAll().FindAll(obj =>
            cpuBattleModel.ID == obj.BattleId && obj.BattleType == BattleType.StoryBattle);
         
         if (initPlacementList != null && 0 < initPlacementList.Count)
         {
            matchingParam.Add(MatchingParamKey.InitPlacementModelList.ToString(), initPlacementList);
            // The list goes into a local dictionary under the key's name and is read back with a
            // cast; the dictionary itself is not used afterwards.
            battleSceneParam.InitPlacementList = (List<InitPlacementModel>) matchingParam[MatchingParamKey.InitPlacementModelList.ToString()];
         }
      
         return battleSceneParam;
      }
   }
}

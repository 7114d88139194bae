/*
 * Handles the result of a story battle. StoreBattleResult records the stage clear and, on a first
 * clear, grants the stage's first rewards and sets induction or review triggers. It also
 * progresses the stage-clear mission on a win and builds the stage-end analysis log.
 * ShowNextBattleResultModal passes the result, rewards and new card ids to the modal, EndResult
 * enqueues the log before the base ending, and _BackToStory picks the next scene from the win,
 * retry and clear state.
 */
using MIDEFEN;
using Mana.GameComponent.Battle.UI.Result;
using Mana.GameComponent.Common;
using Mana.Model.AnalysisLog;
using Mana.Model.Reward;
using Mana.Model.Battle;
using Mana.Model.Story;
using Mana.Model.Mission;
using Mana.Model.SceneParameter;
using Mana.Scene.Mission.Manager;
using Mana.Service.Battle.Manager;
using Mana.Service.Mission.MissionChecker;
using System.Linq;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Battle.Helper.Result
{
    public class StoryBattleResultHelper : BattleResultHelper
    {
        /// <summary>
        /// Null when the battle had no story stage; _BackToStory then falls back to the main menu.
        /// </summary>
        private StoryResult _storyResult;
        /// <summary>
        /// Set only on a first stage clear; otherwise it is null when passed to the modal.
        /// </summary>
        private List<RewardModel> _givenRewardList;
        private AnalysisLog_STAGE_BATTLE_END _stageLog;
        private List<uint> _newCardIdList;

        public StoryBattleResultHelper(BattleInfo battleInfo, Mana.Service.Battle.Manager.BattleServiceManager serviceManager, BattleUI battleUI) : base(battleInfo, serviceManager, battleUI)
        {
        }

        public override void StoreBattleResult(bool isWin, MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
            base.StoreBattleResult(isWin, tx);

            // Without a story stage, only the base step runs and every field here stays unset.
            if (_battleInfo.InitParam.StoryStage == null) {
                return;
            }

            var storyStage = _battleInfo.InitParam.StoryStage;
            // Read before StoreBattleStageClear runs, for the analysis log's previous-clear flag.
            var previousIsStageProgressCleared = storyStage.StageProgress.Progress == StoryProgress.Cleared;

            var currentTime = Mana.Framework.GameComponent.GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            _storyResult = _battleUI.ServiceManager.StoryResultService.StoreBattleStageClear(tx, isWin, storyStage.StageModel.ID, currentTime);

            if (_storyResult.IsStageFirstCleared)
            {
                _givenRewardList = storyStage.CreateFirstRewardList();
                // Taken before GiveRewardList, so it is computed against the cards held before
                // this grant.
                _newCardIdList = _battleUI.ServiceManager.RewardService.GetNewCardIdList(_givenRewardList);
                _battleUI.ServiceManager.RewardService.GiveRewardList(_givenRewardList, tx);
                _battleUI.ServiceManager.InductionService.CheckAndSaveStoryInductionTrigger(storyStage, tx);
            }

            // IsWorldFristCleared gates the world review trigger and, in _BackToStory, the
            // world-cleared scene.
            if (_storyResult.IsWorldFristCleared)
            {
                _battleUI.ServiceManager.ReviewService.CheckAndSaveStoryReviewTrigger(storyStage.WorldModel, tx);
            }

            // _isWin was set by the base call, so it equals isWin; missions are saved even on a
            // loss.
            if(_isWin)
            {
                Mana.Framework.GameComponent.GameSingleton<MissionManager>.Instance.CheckAndProgress(
                    MissionConditionType.StageClear,
                    new StageClearMissionParameter(storyStage.StageModel.ID)
                );
            }

            Mana.Framework.GameComponent.GameSingleton<MissionManager>.Instance.Save(tx);

            _stageLog = AnalysisLog_STAGE_BATTLE_END.Create(isWin, storyStage, _battleInfo, _battleUI.RecordKeeper, previousIsStageProgressCleared);
        }

        public override IObservable<Unit> ShowNextBattleResultModal(GameObject prefab, Transform baseTransform)
        {
            _modalWindow = Mana.GameComponent.Common.UI.ModalWindow.CreateModal<StoryBattleResultModal>(prefab, baseTransform);
            var dialog = _modalWindow as StoryBattleResultModal;
            dialog.onBackClicked += _BackToStory;
            // Show's return value is the result observable here, rather than
            // OnReadyToResultEndObservable.
            var retVal = dialog.Show(_isWin, _battleInfo.InitParam.StoryStage, _storyResult, _givenRewardList, _newCardIdList);
            // The new card list is dropped once it has been handed to the modal.
            _newCardIdList = null;

            return retVal;
        }

        public override void EndResult()
        {
            // The log is enqueued before the base starts the mission achievement process.
            AnalysisLogManager.Enqueue(_stageLog);
            base.EndResult();
        }

        private void _BackToStory(StoryStage storyStage, bool isWin, bool isRetry)
        {
            if (storyStage == null || _storyResult == null)
            {
                SceneSwitcher.SwitchScene(Scenes.MainMenu);
                return;
            }
            StorySceneParam sceneParam = null;
            // A win leads to the world-cleared scene, with the released episode and worlds, on a
            // first world clear; to world select after the last stage; and to stage select
            // otherwise.
            if (isWin)
            {
                if (_storyResult.IsWorldFristCleared)
                {
                    sceneParam = new StorySceneParam(StorySceneParam.SceneType.WorldCleared, storyStage, _storyResult.GetReleaseEpisodeId(), _storyResult.GetReleaseWorldIdList());
                }
                else if (storyStage.IsLast)
                {
                    sceneParam = new StorySceneParam(StorySceneParam.SceneType.WorldSelect, storyStage);
                }
                else
                {
                    sceneParam = new StorySceneParam(StorySceneParam.SceneType.StageSelect, storyStage);
                }
            }
            else if (isRetry)
            {
                // Fixed-deck battles start again at once with the same cards and guardians.
                // The story scene switch is skipped once the battle is started.
                if(storyStage.CpuBattleModel.IsFixedDeckBattle())
                {
                    // デッキを変更しないタイプの戦闘の場合ここに来る
                    BattleUser userA = _battleInfo.InitParam.GetUserA();
                    BattleUser userB = _battleInfo.InitParam.GetUserB();
                    // The same player, stage, background, BGM, starting card ids and both
                    // guardians are reused; only the guardian is taken from the opponent.
                    Mana.GameComponent.Story.Controller.StoryTransitionController.GoToStoryBattle(
                        userA.UserId,
                        userA.UserName,
                        userA.TitleName,
                        storyStage,
                        _battleInfo.InitParam.BackgroundId,
                        _battleInfo.InitParam.BgmName,
                        userA.InitCardIds.ToList(),
                        userA.InitialGuardian,
                        userB.InitialGuardian
                    );
                    return;
                }
                else
                {
                    // A retry of a battle without a fixed deck goes to deck select; a loss without
                    // retry, below, goes to stage select.
                    sceneParam = new StorySceneParam(StorySceneParam.SceneType.DeckSelect, storyStage);
                }
            }
            else
            {
                sceneParam = new StorySceneParam(StorySceneParam.SceneType.StageSelect, storyStage);
            }
            SceneSwitcher.SwitchScene(Scenes.Story, sceneParam);
        }
    }
}

/*
 * Handles the result of a rank-match battle, working on the user's entry for the current
 * rank-match season. UpdateUserModel finds that season and entry, along with the current and
 * previous rank, and applies the outcome; StoreBattleResult adds an induction trigger.
 * ObservableStoreRankingScore posts the points to the season ranking and keeps the returned rank,
 * and PostUpdateUserModel writes that rank back, stores the entry and progresses missions and a
 * review trigger. UpdateUserModel must run before the others, which dereference the season and
 * entry it sets. EndResult adds an induction modal to the base ending.
 */
using MIDEFEN;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Result;
using Mana.GameComponent.Colosseum.Controller;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.MainMenu.Controller;
using Mana.Model.Battle;
using Mana.Model.Induction;
using Mana.Model.Mission;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Scene.Mission.Manager;
using Mana.Service.Battle.Manager;
using Mana.Service.Mission.MissionChecker;
using Mana.Service.Colosseum;
using Mana.TransactionObject;
using System;
using UniRx;
using UnityEngine;
using TeldaRel.Reactive.Core;

namespace Mana.GameComponent.Battle.Helper.Result
{
    public class RankMatchBattleResultHelper : BattleResultHelper
    {
        private DateTime _nowTime;
        private UserRankMatchModel _userRankMatchModel;
        private Mana.TransactionObject.SakashoUpdateRankingScore.Result _scoreResult;
        /// <summary>
        /// Current season; its UniqueKey is the ranking key for the score post.
        /// </summary>
        private RankMatchModel _rankMatchModel;

        public RankMatchBattleResultHelper(BattleInfo battleInfo, Mana.Service.Battle.Manager.BattleServiceManager serviceManager, BattleUI battleUI, DateTime nowTime) : base(battleInfo, serviceManager, battleUI)
        {
            _nowTime = nowTime;
        }

        public override void UpdateUserModel(bool isWin)
        {
            var rankMatchService = _serviceManager.RankMatchService;
            // Used without a null check, so a current season must exist at nowTime.
            _rankMatchModel = rankMatchService.CurrentRankMatch(_nowTime);
            _userRankMatchModel = rankMatchService.FindOrCreateUserRankMatchModel(_rankMatchModel.ID);

            var currentRankModel = rankMatchService.FindRank(_userRankMatchModel.Rank);
            // The current rank's PreviousRankId gives the rank passed as the previous one,
            // together with the battle info and the outcome.
            var previousRankModel = rankMatchService.FindRank(currentRankModel.PreviousRankId);
            rankMatchService.UpdateResult(_battleInfo, _userRankMatchModel, isWin, currentRankModel, previousRankModel);
        }

        public override void StoreBattleResult(bool isWin, MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
            base.StoreBattleResult(isWin, tx);
            // The induction trigger is saved in the same transaction, after the base has set the
            // win flag and the battle time.
            _serviceManager.InductionService.CheckAndSaveRankMatchResultInductionTrigger(isWin, _userRankMatchModel, tx);
        }

        /// <summary>
        /// Runs from PostUpdateUserModel after the entry is stored: continuous wins and rank-up use
        /// the updated entry, missions are saved, and then the rank-up review trigger is checked in
        /// the same transaction.
        /// </summary>
        private void _CheckAndProgressMission(MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
            GameSingleton<MissionManager>.Instance.CheckAndProgress(
                MissionConditionType.ContinuousWinNum,
                new ContinuousWinNumMissionParameter(BattleType.RankBattle, (int)_userRankMatchModel.ContinuousWinNum)
            );

            GameSingleton<MissionManager>.Instance.CheckAndProgress(
                MissionConditionType.RankUp,
                new RankUpMissionParameter(_userRankMatchModel.Rank));

            GameSingleton<MissionManager>.Instance.Save(tx);

            _serviceManager.ReviewService.CheckAndSaveRankupReviewTrigger(_userRankMatchModel, tx);
        }

        public override IObservable<Unit> ObservableStoreRankingScore()
        {
            var userProfile = _serviceManager.UserProfileService.CreateCurrentUserProfile();

            var extraData = new RankDataExtra("ERROR", 0, 0, 0);   // とりあえず名前不明データを挿入
            // The placeholders are overwritten with the profile name, the win and loss counts and
            // the starting guardian's character id.
            extraData.name = userProfile.UserProfileModel.UserName;
            extraData.numWin = _userRankMatchModel.WinNum;
            extraData.numLose = _userRankMatchModel.LoseNum;
            extraData.guardianId = _battleInfo.SelfUser.InitialGuardian.GuardianModel.CharacterId;

            string extraDataString = JsonUtility.ToJson(extraData);

            return _serviceManager.RankingService.SakashoUpdateRankingScore(_rankMatchModel.UniqueKey, _userRankMatchModel.Point, extraDataString)
                .CatchIgnoreIf(e => e.ErrorId == SakashoErrorId.RankingTermClosed, e =>
                {
                    // エラーが起きた場合はとりあえず終了させてスコアだけスキップ
                    var resultChecker = new BattleResultChecker();
                    // Deleting the checker record and showing the alert happen only for a
                    // RankingTermClosed error; OK and the back key both go to the main menu.
                    resultChecker.Delete();

                    var modal = _battleUI.GetModalWindowManager().Get<CommonModalWindow>();
                    modal.Show(
                        titleText: GameSingleton<LocalizationManager>.Instance.GetText("RANKING_SAVE_CLOSED_ERROR_TITLE"),
                        bodyText: GameSingleton<LocalizationManager>.Instance.GetText("RANKING_SAVE_CLOSED_ERROR_MESSAGE"),
                        modalType: CommonModalWindow.ModalType.Alert,
                        bodyTextAreaSize: CommonModalWindow.BodyTextAreaSize.Small,
                        onOK: () =>
                        {
                            SceneSwitcher.SwitchScene(Scenes.MainMenu);
                        },
                        onCancel: null);
                    modal.onOpened += () => {
                        GameSingleton<BackKeyManager>.Instance.PushBackKey(() =>
                        {
                            SceneSwitcher.SwitchScene(Scenes.MainMenu);
                        }, true);
                    };
                })
                .SelectMany((Mana.TransactionObject.SakashoUpdateRankingScore.Result result) => {
                    // The rank is kept for PostUpdateUserModel; it stays null when no result
                    // arrives.
                    _scoreResult = result;
                    return Observable.ReturnUnit();
                });
        }

        public override void PostUpdateUserModel(bool isWin, MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
            if (_scoreResult != null) {
                // The rank is cast to uint here; without a result, the earlier final rank order is
                // kept.
                _userRankMatchModel.UpdateFinalRankOrder((uint)_scoreResult.Rank);
            }
            _serviceManager.RankMatchService.Store(_userRankMatchModel, tx);

            _CheckAndProgressMission(tx);
        }

        public override IObservable<Unit> ShowNextBattleResultModal(GameObject prefab, Transform baseTransform)
        {
            _modalWindow = ModalWindow.CreateModal<RankMatchBattleResultModal>(prefab, baseTransform);
            var dialog = _modalWindow as RankMatchBattleResultModal;
            // Yes reopens the colosseum at rank deck selection; no opens it with no parameter.
            dialog.onYesButtonClicked += _Retry;
            dialog.onNoButtonClicked += _GiveUp;

            dialog.Show(_isWin, _userRankMatchModel);

            return _modalWindow.OnReadyToResultEndObservable;
        }

        /// <summary>
        /// リザルトの終了処理
        /// </summary>
        public override void EndResult()
        {
            // Unlike the base, this shows the induction modal for the rank-match result after
            // mission achievements and before the progress modal and the confirm step.
            _battleUI.GetMissionAchievementController().StartProcess()
            .SelectMany(_ => _battleUI.GetInductionModalController().ShowInductionIfNeededObservable(ShowingPlace.RankMatchResult))
            .Subscribe(
                _ =>
            {
                _battleUI.GetMissionProgressModalController().ShowMissionProgressIfNeeded();
                _modalWindow.ShowConfirm();
            });
        }


        private void _Retry()
        {
            var sceneParam = new ColosseumSceneParam(ColosseumSceneParam.State.RankDeck);
            SceneSwitcher.SwitchScene(Scenes.Colosseum, sceneParam);
        }

        private void _GiveUp()
        {
            SceneSwitcher.SwitchScene(Scenes.Colosseum);
        }
    }
}

/*
 * Handles the result of an event-match battle in stages that share the user's event model.
 * UpdateUserModel loads or creates that model for the construction time, remembers the rank held
 * before this battle, applies the win or loss through the event service, recomputes the ELO rate
 * and records the opponent. ObservableStoreRankingScore posts the point total to the league's
 * ranking and keeps the returned rank. PostUpdateUserModel writes that rank back, stores the model
 * and progresses missions in the transaction, and ShowNextBattleResultModal shows points and
 * ranks. UpdateUserModel must run first, since every later step dereferences _userEventMatchModel.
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
using Mana.Model.Colosseum.EventMatch;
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
    public class EventMatchBattleResultHelper : BattleResultHelper
    {
        /// <summary>
        /// Fixed by the factory; every event and rank-match lookup in this helper uses it as the
        /// current time.
        /// </summary>
        private DateTime _nowTime;
        private Mana.Model.PlayerData.UserEventMatchModel _userEventMatchModel;
        /// <summary>
        /// Stays null when the ranking post yields no result, such as when the ranking term is
        /// closed; later steps check for that.
        /// </summary>
        private Mana.TransactionObject.SakashoUpdateRankingScore.Result _scoreResult;
        private EventMatchService.Result _result;
        /// <summary>
        /// Rank held before this battle; ShowNextBattleResultModal reads 0 as having no earlier
        /// rank.
        /// </summary>
        private uint _previousRankOrder;

        public EventMatchBattleResultHelper(BattleInfo battleInfo, BattleServiceManager serviceManager, BattleUI battleUI, DateTime now) : base(battleInfo, serviceManager, battleUI)
        {
            _nowTime = now;
        }

        public override void UpdateUserModel(bool isWin)
        {
            _userEventMatchModel = _GetUserEventMatchModel(_nowTime);
            // Captured before ProcessWinLose runs and before PostUpdateUserModel overwrites
            // FinalRankOrder with the new rank.
            _previousRankOrder = _userEventMatchModel.FinalRankOrder;

            _result = _serviceManager.EventMatchService.ProcessWinLose(isWin, _userEventMatchModel);

            // レートを計算して更新
            var rating = new RatingLogic();
            // The rate comes from both players' rates in the battle info and the outcome, and is
            // stored cast to uint.
            var rate = rating.CalcDefaultELORate(
                _battleInfo.SelfUser.Rate.Value,
                _battleInfo.OpponentUser.Rate.Value,
                isWin);

            _userEventMatchModel.UpdateRate((uint)rate);

            // 対戦した相手のUserIdの登録
            var opponentUserId = _battleInfo.OpponentUser.UserId;
            // Only a positive opponent id is registered.
            if (opponentUserId > 0) {
                _serviceManager.EventMatchService.AddOpponentUserId(opponentUserId, _userEventMatchModel);
            }
        }

        public override void StoreBattleResult(bool isWin, MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
            base.StoreBattleResult(isWin, tx);
        }

        public override IObservable<Unit> ObservableStoreRankingScore()
        {
            var userProfile = _serviceManager.UserProfileService.CreateCurrentUserProfile();

            var extraData = new RankDataExtra("ERROR", 0, 0, 0);   // とりあえず名前不明データを挿入
            // The placeholder values are overwritten here with the profile name, the win and loss
            // counts and the starting guardian's character id, before the data is serialised.
            extraData.name = userProfile.UserProfileModel.UserName;
            extraData.numWin = _userEventMatchModel.WinNum;
            extraData.numLose = _userEventMatchModel.LoseNum;
            extraData.guardianId = _battleInfo.SelfUser.InitialGuardian.GuardianModel.CharacterId;

            string extraDataString = JsonUtility.ToJson(extraData);

            EventLeagueModel league = _serviceManager.EventMatchService.GetEventLeagueModel(_userEventMatchModel.EventLeagueId);
            // Posts the point total under the league's unique key, with the extra data passed as
            // JSON.
            return _serviceManager.RankingService.SakashoUpdateRankingScore(league.UniqueKey, _userEventMatchModel.Point, extraDataString)
                .CatchIgnoreIf(e => e.ErrorId == SakashoErrorId.RankingTermClosed, e =>
                {
                    // For a RankingTermClosed error, the result checker record is deleted and an
                    // alert is shown; its OK button, like the back key registered once the alert
                    // opens, returns to the main menu.
                    var resultChecker = new BattleResultChecker();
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
                    // The rank is kept for PostUpdateUserModel and the modal.
                    _scoreResult = result;
                    return Observable.ReturnUnit();
                });
        }

        public override void PostUpdateUserModel(bool isWin, MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
            // Without a ranking result, FinalRankOrder keeps its earlier value; the model is
            // stored either way.
            if (_scoreResult != null) {
                _userEventMatchModel.UpdateFinalRankOrder(_scoreResult.Rank);
            }
            _serviceManager.EventMatchService.Store(_userEventMatchModel, tx);

            _ProcessAchievement(tx);
        }


        private void _ProcessAchievement(MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
            // Continuous-win mission progress for event battles, saved in the same transaction as
            // the model.
            GameSingleton<MissionManager>.Instance.CheckAndProgress(
                MissionConditionType.ContinuousWinNum,
                new ContinuousWinNumMissionParameter(BattleType.EventBattle, (int)_userEventMatchModel.ContinuousWinNum)
            );

            GameSingleton<MissionManager>.Instance.Save(tx);
        }

        public override IObservable<Unit> ShowNextBattleResultModal(GameObject prefab, Transform baseTransform)
        {
            // Created and wired before the early returns below, so _modalWindow is set for
            // EndResult even when Show is skipped and the method completes at once.
            _modalWindow = ModalWindow.CreateModal<EventMatchBattleResultModal>(prefab, baseTransform);
            var dialog = _modalWindow as EventMatchBattleResultModal;
            dialog.onYesButtonClicked += _GoToColosseum;
            dialog.onNoButtonClicked += _GoToMenu;

            // With no ranking result, no current event or no league, the modal is not filled in
            // and this step completes immediately.
            if (_scoreResult == null) {
                return Observable.ReturnUnit();
            }

            EventMatchModel model = _serviceManager.EventMatchService.CurrentEventMatch(_nowTime);
            if (model == null)
            {
                return Observable.ReturnUnit();
            }

            EventLeagueModel league = _serviceManager.EventMatchService.GetEventLeagueModel(_userEventMatchModel.EventLeagueId);
            if (league == null) {
                return Observable.ReturnUnit();
            }

            MANA_ASSERT.IsNotNull(_result);
            // The previous rank falls back to the new one when none was held: a previous value of
            // 0 with a new rank of 120 shows 120 for both, while a previous 150 with a new 120
            // shows 150 then 120.
            dialog.Show(
                _isWin,
                _userEventMatchModel,
                model,
                league.LeagueName,
                _scoreResult.Rank,
                (_previousRankOrder == 0) ? _scoreResult.Rank : (int)_previousRankOrder,
                _result.WinPoint,
                _result.BonusPoint
            );

            return _modalWindow.OnReadyToResultEndObservable;
        }

        private UserEventMatchModel _GetUserEventMatchModel(DateTime nowTime)
        {
            // A current rank-match entry is asserted because it seeds a new event model when the
            // user has none for this time.
            var rankMatchService = _serviceManager.RankMatchService;
            UserRankMatchModel userRankMatchModel = rankMatchService.CurrentUserRankMatch(nowTime);
            MANA_ASSERT.IsNotNull(userRankMatchModel);

            var eventMatchService = _serviceManager.EventMatchService;
            var userEvent = eventMatchService.GetCurrentUserEventMatch(nowTime);
            var userEventMatchModel = (userEvent == null) ? eventMatchService.CreateUserEventMatchModel(nowTime, userRankMatchModel) : userEvent.GetModel();

            return userEventMatchModel;
        }

        private void _GoToColosseum()
        {
            // The yes button returns to the colosseum in its event-deck state; the no button below
            // opens the colosseum with no parameter.
            var sceneParam = new ColosseumSceneParam(ColosseumSceneParam.State.EventDeck);
            SceneSwitcher.SwitchScene(Scenes.Colosseum, sceneParam);
        }

        private void _GoToMenu()
        {
            SceneSwitcher.SwitchScene(Scenes.Colosseum);
        }
    }
}

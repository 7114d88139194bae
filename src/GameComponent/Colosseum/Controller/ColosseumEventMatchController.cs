/*
 * Drives the event-match panel of the colosseum screen. Initialize stores the scene controller and
 * builds the past ranking list once, so it must run before any other method, all of which read
 * _rootController. SetData records the three models and works out the time left until the league
 * ends. It then looks up the player's own rank and next reward tier and passes those values to
 * both the on-screen container and the ranking window, so the two always show the same rank.
 * SwitchToCommingSoon puts the container into its placeholder state instead, and
 * ClickEventNewsButton opens the league's news entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mana.GameComponent.Colosseum.UI.Main;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.SceneParameter;
using Mana.Model.EventMatch;
using Mana.Model.Colosseum.EventMatch;
using Mana.Library;
using Mana.GameComponent.Colosseum.UI.Ranking;

namespace Mana.GameComponent.Colosseum.Controller {
    //------------------------------
    /// <summary>
    /// 闘技場イベントマッチコントローラ
    /// </summary>
    public class ColosseumEventMatchController : GameBehaviour {

        [SerializeField]
        private GameObject _commingSoonContainer;

        [SerializeField]
        private GameObject _contentsContainer;

        [SerializeField]
        private TextLocalization _termText;

        [SerializeField]
        private UnityEngine.UI.Text _eventNameText;

        [SerializeField]
        private TextLocalization _rankNameText;

        [SerializeField]
        private UnityEngine.UI.Text _aboutMatchText;

        [SerializeField]
        private UnityEngine.UI.Text _ruleText;

        [SerializeField]
        private TextLocalization _pointText;

        [SerializeField]
        private TextLocalization _rankText;

        [SerializeField]
        private TextLocalization _nextRewardRankText;

        [SerializeField]
        private Mana.GameComponent.Common.UI.PatternButton _button;

        [SerializeField]
        private EventMatchContainer _eventMatchContainer;

        [SerializeField]
        private RankingWindow _rankingWindow;

        /// <summary>
        /// Assigned in Initialize; every other method dereferences it, so calling them before
        /// Initialize throws a NullReferenceException.
        /// </summary>
        private ColosseumSceneController _rootController;

        private UserEventMatch _userEventMatch;

        /// <summary>
        /// Built once in Initialize and handed out as the same instance by GetPastRankingList, so a
        /// caller that changes the list changes it for every later caller.
        /// </summary>
        private List<Model.Colosseum.UserPastRanking> _pastRankingList;

        /// <summary>
        /// These three properties are assigned together by SetData and stay null until it runs;
        /// ClickEventNewsButton and _SetDataForRankingWindow read CurrentEventLeagueModel.
        /// </summary>
        public UserEventMatch CurrentUserEventMatch { get; private set; }

        public Model.MasterData.EventMatchModel CurrentEventMatchModel { get; private set; }

        public Model.MasterData.EventLeagueModel CurrentEventLeagueModel { get; private set; }

        //------------------------------
        /// <summary>
        /// 初期化を行います
        /// </summary>
        public void Initialize(ColosseumSceneController rootController) {
            _rootController = rootController;
            // Computed against the scene's time at initialization and not refreshed by SetData.
            _pastRankingList = _rootController.ServiceManager.EventMatchService.CreatePastRankingList(rootController.CurrentDateTime);
        }

        //------------------------------
        /// <summary>
        /// 過去のランキングリストを返します
        /// </summary>
        /// <returns></returns>
        public List<Model.Colosseum.UserPastRanking> GetPastRankingList() {
            return _pastRankingList;
        }

        //------------------------------
        /// <summary>
        /// 準備中表示に切り替えます
        /// </summary>
        public void SwitchToCommingSoon(bool isTotaling = false) {
            _eventMatchContainer.SwitchToCommingSoon(isTotaling);
            // Mirrors the SetButtonEnabled(true, true) call at the end of
            // _SetDataForEventMatchContainer, so the button state follows whichever of the two ran
            // last.
            _button.SetButtonEnabled(false, true);
        }

        //------------------------------
        /// <summary>
        /// データを設定します
        /// </summary>
        public void SetData(
            Model.MasterData.EventMatchModel eventMatchModel,
            Model.MasterData.EventLeagueModel eventLeagueModel,
            UserEventMatch userEventMatch
        ) {
            CurrentUserEventMatch = userEventMatch;
            CurrentEventMatchModel = eventMatchModel;
            CurrentEventLeagueModel = eventLeagueModel;

            DateTime endDateTime = DateTimeUtil.ParseDate(eventLeagueModel.EndTime);
            // Negative once the scene time is past the league end, and passed to the helpers
            // unchanged. For example, an end of 18:00 and a current time of 15:30 give 2h30m.
            TimeSpan restTimeSpan = endDateTime - _rootController.CurrentDateTime;

            var userProfileService = new Service.UserProfileService();
            Model.Profile.UserProfile up = userProfileService.CreateCurrentUserProfile();

            var rankingService = _rootController.ServiceManager.RankingService;
            TransactionObject.RankData rankData = rankingService.GetSelfRankData(up, eventLeagueModel.UniqueKey);
            // Missing rank data becomes 0, which stands for unranked. The next line shows it as
            // VOID_TEXT, so rank 12 prints "12" and no rank prints the placeholder.
            uint rank = (uint)(rankData == null ? 0 : rankData.Rank);
            string rankString = (rank == 0) ? Model.Config.VOID_TEXT : rank.ToString();
            Service.Colosseum.EventMatchService eventMatchService = _rootController.ServiceManager.EventMatchService;

            // May return null; both helpers below check for that and then show VOID_TEXT for both
            // the lower and upper bound.
            EventRankingReward nextRewardOrder = eventMatchService.GetNextRewardOrder(userEventMatch.GetModel(), rank);

            _SetDataForEventMatchContainer(eventMatchModel, eventLeagueModel, userEventMatch, restTimeSpan, rankString, nextRewardOrder);

            _SetDataForRankingWindow(eventLeagueModel, userEventMatch, restTimeSpan, rankData, rankString, nextRewardOrder, up, eventMatchModel.EventMatchType);
        }

        private void _SetDataForEventMatchContainer(
            Model.MasterData.EventMatchModel eventMatchModel,
            Model.MasterData.EventLeagueModel eventLeagueModel,
            UserEventMatch userEventMatch,
            TimeSpan restTimeSpan,
            string rankString,
            EventRankingReward nextRewardOrder) {

            _termText.SetValue(Utils.MakeRestTimeString(restTimeSpan));
            _eventNameText.text = eventMatchModel.EventName;
            _rankNameText.SetValue(eventLeagueModel.LeagueName);
            _pointText.SetValue(userEventMatch.Point.ToString());
            _rankText.SetValue(rankString);

            // With a reward tier of MinOrder 11 and MaxOrder 50, the two values are "11" and "50";
            // otherwise both are the placeholder.
            if (nextRewardOrder == null) {
                _nextRewardRankText.SetValue(Model.Config.VOID_TEXT, Model.Config.VOID_TEXT);
            } else {
                _nextRewardRankText.SetValue(nextRewardOrder.MinOrder.ToString(), nextRewardOrder.MaxOrder.ToString());
            }

            // CurrentEventMatchModel was set from eventMatchModel at the start of SetData, so this
            // is the same object as the parameter.
            _eventMatchContainer.UpdateView(
                 CurrentEventMatchModel,
                 userEventMatch,
                 rankString);

            _button.SetButtonEnabled(true, true);
        }

        private void _SetDataForRankingWindow(
            Model.MasterData.EventLeagueModel eventLeagueModel,
            UserEventMatch userEventMatch,
            TimeSpan restTimeSpan,
            TransactionObject.RankData rankData,
            string rankString,
            EventRankingReward nextRewardOrder,
            Model.Profile.UserProfile up,
            EventMatchType eventMatchType
        ) {

            // Same bounds as _nextRewardRankText, but formatted through the localized template
            // into a single string for the ranking window.
            string rankRangeString =
                (nextRewardOrder == null)
                ? GameSingleton<LocalizationManager>.Instance.GetText("COLOSSEUM_NEXT_REWARD_RANK_RANGE", Model.Config.VOID_TEXT, Model.Config.VOID_TEXT)
                : GameSingleton<LocalizationManager>.Instance.GetText("COLOSSEUM_NEXT_REWARD_RANK_RANGE", nextRewardOrder.MinOrder.ToString(), nextRewardOrder.MaxOrder.ToString());

            var rankingService = _rootController.ServiceManager.RankingService;
            // Uses CurrentEventLeagueModel rather than the eventLeagueModel parameter; when called
            // from SetData they are the same object.
            TransactionObject.RankingPage rankingPage = rankingService.GetRankingPage(CurrentEventLeagueModel.UniqueKey);
            TransactionObject.RankingPage topRankingPage = rankingService.GetTopRankingPage(CurrentEventLeagueModel.UniqueKey);

            // A result below 1 is shown as VOID_TEXT in the call below instead of a number.
            int nextRewardPointNum = rankingService.GetNextRewardPointNum(CurrentEventLeagueModel.UniqueKey, userEventMatch.GetModel());

            // GuardianCharacterId falls back to 0 when there is no rank data, matching the rank
            // fallback in SetData.
            _rankingWindow.SetEventMatchRankingData(
                Utils.MakeRestTimeString(restTimeSpan),
                eventLeagueModel,
                up.UserProfileModel.UserName,
                userEventMatch.WinNum.ToString(),
                userEventMatch.LoseNum.ToString(),
                rankString,
                userEventMatch.Point.ToString(),
                rankRangeString,
                (nextRewardPointNum < 1) ? Model.Config.VOID_TEXT : nextRewardPointNum.ToString(),
                rankingPage,
                topRankingPage,
                (uint)(rankData == null ? 0 : rankData.GuardianCharacterId),
                eventMatchType
            );
        }

        public void ClickEventNewsButton() {
            // A NewsId of 0 means no linked news, and the click does nothing. Before SetData runs,
            // CurrentEventLeagueModel is null and this line throws.
            var newsId = CurrentEventLeagueModel.NewsId;
            if (newsId != 0) {
                _rootController.TransitionController.ShowInformationDetail(newsId.ToString());
            }
        }
    }
}

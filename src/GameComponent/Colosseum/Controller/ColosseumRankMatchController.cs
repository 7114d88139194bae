/*
 * Drives the rank-match panel of the colosseum screen. Initialize stores the scene controller and
 * loads every user rank-match record. GetPastUserRankMatchList turns those records into one view
 * per closed match, keeping the record with the most games played. SetData fills in the term, rank
 * icon, rank name, stars or total rank, ranking position, rate, a reward banner and the ranking
 * window. It then turns on a title emblem when an ELO-rated match has a reward design for the
 * player's rank and position. SwitchToCommingSoon shows the placeholder state instead, and every
 * method depends on Initialize having run first.
 */
using System;
using System.Collections.Generic;
using Mana.GameComponent.Colosseum.UI.Main;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom;
using System.Linq;
using UnityEngine;
using Mana.Model.PlayerData;
using Mana.Model.Colosseum.RankMatch;
using Mana.Model.MasterData;
using Mana.Model.RankMatchRewardIdDesign;
using Mana.Library;
using Mana.Resource;
using Mana.GameComponent.Colosseum.UI.Ranking;
using Mana.Service.Colosseum;

namespace Mana.GameComponent.Colosseum.Controller {

    //------------------------------
    /// <summary>
    /// 闘技場ランクマッチコントローラ
    /// </summary>
    public class ColosseumRankMatchController : GameBehaviour {

        /// <summary>
        /// Rank id compared against userRankMatchModel.Rank in _SetDataStar to choose the
        /// total-rank display over the star row.
        /// </summary>
        const int SRANK_ID = 101;

        /// <summary>
        /// Inserts the number unchanged, so a StartNum of 37 shows as "37".
        /// </summary>
        const string TEMPLATE_TOTAL_RANK = "{0}";

        [SerializeField]
        private RankMatchContainer _rankMatchContainer;

        [SerializeField]
        private Animator _rankMatchContainerAnimator;

        [SerializeField]
        private TextLocalization _termText;

        [SerializeField]
        private UnityEngine.UI.Text _matchTitleText;

        [SerializeField]
        private UnityEngine.UI.Text _matchTermText;

        [SerializeField]
        private UnityEngine.UI.Text _totalRankText;

        [SerializeField]
        private UnityEngine.UI.Text _rankText;

        [SerializeField]
        private UnityEngine.UI.RawImage _rankIconImage;

        [SerializeField]
        private RankStarsContainer _rankStarsContainer;

        [SerializeField]
        private GameObject _contentsContainer;

        [SerializeField]
        private GameObject _commingSoonContainer;

        [SerializeField]
        private GameObject _totalRankContainer;

        [SerializeField]
        private Mana.GameComponent.Common.UI.Pattern05Button _button;

        [SerializeField]
        private GameObject _srankEmblem;

        [SerializeField]
        private GameObject _grandMasterEmblem;

        [SerializeField]
        private GameObject _royalMasterEmblem;

        [SerializeField]
        private GameObject _legendMasterEmblem;

        [SerializeField]
        private GameObject _grandMasterRibbon;

        [SerializeField]
        private GameObject _royalMasterRibbon;

        [SerializeField]
        private GameObject _legendMasterRibbon;

        [SerializeField]
        private RankingWindow _rankingWindow;

        private ColosseumSceneController _rootController;
        /// <summary>
        /// Stays null if the service returned null; GetPastUserRankMatchList then returns null
        /// rather than an empty list.
        /// </summary>
        private List<UserRankMatchModel> _pastUserRankmatchList;
        /// <summary>
        /// Both repositories are created with the controller and are used only for the emblem
        /// lookup at the end of SetData.
        /// </summary>
        private Repository.MasterData.RankMatchRewardRepository _rankMatchRewardRepository = new Repository.MasterData.RankMatchRewardRepository();
        private Repository.MasterData.RankMatchRewardIdDesignRepository _rankMatchRewardIdDesignRepository = new Repository.MasterData.RankMatchRewardIdDesignRepository();

        /// <summary>
        /// Assigned first in SetData. GetCurrentRankText reads it, so calling that method before
        /// SetData passes null to CurRankName.
        /// </summary>
        public UserRankMatchModel CurrentUserRankMatchModel { get; private set; }
        //------------------------------
        /// <summary>
        /// 初期化を行います
        /// </summary>
        public void Initialize(ColosseumSceneController rootController) {
            _rootController = rootController;

            _pastUserRankmatchList = _rootController.ServiceManager.RankMatchService.CreateAllUserRankMatch();

        }

        //------------------------------
        /// <summary>
        /// 過去のランキングリストを返します
        /// </summary>
        /// <returns></returns>
        public List<PastRankingView> GetPastUserRankMatchList() {

            if (_pastUserRankmatchList == null) {
                return null;
            }

            var results = new List<PastRankingView>();
            // Sorts by match id, then by games played (WinNum + LoseNum) from most to fewest. Two
            // records for match 5 with 10 and 3 games put the 10-game record first, and the
            // duplicate check below keeps only that one.
            var pastUserRankmatchList = _pastUserRankmatchList.OrderBy(a => a.RankMatchId).ThenByDescending(a => a.WinNum + a.LoseNum).ToList();

            var rankMatchIdList = new List<uint>();
            for (int i = 0; i < pastUserRankmatchList.Count; ++i) {
                UserRankMatchModel userRankMatchModelMaller = pastUserRankmatchList[i];
                RankMatchModel rankMatchModel = _rootController.ServiceManager.RankMatchService._RankMatchModelByRankMatchId(userRankMatchModelMaller.RankMatchId);
                // Read from TimeManager on every iteration, unlike SetData, which uses
                // _rootController.CurrentDateTime.
                DateTime currentTime = GameSingleton<TimeManager>.Instance.GetCurrentDateTime();
                // Skips matches still open at that time and any match id already added, so each
                // closed match appears at most once.
                if (rankMatchModel.IsOpen(currentTime) || rankMatchIdList.Contains(rankMatchModel.ID)) {
                    continue; // 開催中や重複したランクマッチを除外する
                }
                // The rank is resolved from the record's own Rank, so each past view shows the
                // rank the player reached in that match.
                RankModel rankModel = _rootController.ServiceManager.RankMatchService.FindRank(userRankMatchModelMaller.Rank);
                var pastRankingView = new PastRankingView(rankMatchModel, userRankMatchModelMaller, rankModel);
                results.Add(pastRankingView);
                rankMatchIdList.Add(rankMatchModel.ID);
            }

            return results;
        }

        //------------------------------
        /// <summary>
        /// 準備中表示に切り替えます
        /// </summary>
        public void SwitchToCommingSoon() {
            _rankMatchContainer.SwitchToCommingSoon();
            // Mirrors the button state that SetData's callers expect when data is present; the
            // button follows whichever call ran last.
            _button.SetButtonEnabled(false, true);
        }

        //------------------------------
        /// <summary>
        /// データを設定します
        /// </summary>
        public void SetData(RankMatchModel rankMatchModel, UserRankMatchModel userRankMatchModel) {

            // Must come first because GetCurrentRankText, called a few lines below, reads this
            // property.
            CurrentUserRankMatchModel = userRankMatchModel;

            RankMatchService rankMatchService = _rootController.ServiceManager.RankMatchService;

            _SetDataTerm(rankMatchModel);

            // The rank id itself is the texture key, so each rank needs its own icon resource.
            _rankIconImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.RankIcon, userRankMatchModel.Rank);

            _rankText.text =  GetCurrentRankText();

            _SetDataStar(userRankMatchModel, rankMatchService);

            // Stays "---" when there is no rank data or the rank is 0; otherwise the line below
            // replaces it with the position.
            string rankString = "---";

            // ランク取得
            var rankingService = _rootController.ServiceManager.RankingService;

            var userProfileService = new Service.UserProfileService();
            Model.Profile.UserProfile up = userProfileService.CreateCurrentUserProfile();

            TransactionObject.RankData rankData = rankingService.GetSelfRankData(up, rankMatchModel.UniqueKey);
            uint rank = (uint)(rankData == null ? 0 : rankData.Rank);
            if (rank != 0) {
                rankString = rank.ToString();
            }

            // レート取得
            uint rateNum = userRankMatchModel.Rate;
            string rateString = rateNum.ToString();

            Service.Banner.BannerService bannerService = new Service.Banner.BannerService(null);
            // FirstOrDefault yields null when no banner is valid, and that null is passed to the
            // container as is.
            Model.MasterData.BannerModel bannerMasterData = bannerService.CreateValidBannerListForRankMatchReward().FirstOrDefault();

            DateTime endDateTime = DateTimeUtil.ParseDate(rankMatchModel.EndTime);
            // Same calculation as in _SetDataTerm, repeated here so the ranking window gets the
            // value too.
            TimeSpan restTimeSpan = endDateTime - _rootController.CurrentDateTime;

            _rankMatchContainer.SetData(rankMatchModel, rankString, rateString, bannerMasterData);

            _SetDataForRankingWindow(restTimeSpan, rankData, rankString, up, rankMatchModel, userRankMatchModel);

            // ランクバトルの称号装飾を適用する
            var rankMatchReward = _rankMatchRewardRepository.CreateByRankMatchIdAndRankAndRankingNum(userRankMatchModel.RankMatchId, userRankMatchModel.Rank, rank);
            // The reward is looked up by match id, rank id and ranking position, where position is
            // 0 when unranked. Emblems apply only when a reward exists, the match uses ELO rating,
            // and the reward has a design entry.
            if (rankMatchReward != null && rankMatchModel.IsELORateRankMatch()) {
                var rankMatchRewardIdDesign = _rankMatchRewardIdDesignRepository.CreateById(rankMatchReward.ID);
                if (rankMatchRewardIdDesign != null) {
                    // Only activates objects and never deactivates any, so emblems already on stay
                    // on. SRank has an emblem but no ribbon, and any other value changes nothing.
                    switch (rankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType) {
                        case ColosseumSceneRankMatchButtonType.LegendMaster: {
                            _legendMasterEmblem.SetActive(true);
                            _legendMasterRibbon.SetActive(true);
                            break;
                        }
                        case ColosseumSceneRankMatchButtonType.RoyalMaster: {
                            _royalMasterEmblem.SetActive(true);
                            _royalMasterRibbon.SetActive(true);
                            break;
                        }
                        case ColosseumSceneRankMatchButtonType.GrandMaster: {
                            _grandMasterEmblem.SetActive(true);
                            _grandMasterRibbon.SetActive(true);
                            break;
                        }
                        case ColosseumSceneRankMatchButtonType.SRank: {
                            _srankEmblem.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }

        public string GetCurrentRankText() {
            var rankMatchService = _rootController.ServiceManager.RankMatchService;
            var rankResolver = rankMatchService.GetRankResolver();
            // Fills the localized COMMON_RANK_TEXT template with the name that the resolver
            // derives from the current user record.
            return GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RANK_TEXT", rankResolver.CurRankName(CurrentUserRankMatchModel));
        }

        private void _SetDataTerm(RankMatchModel rankMatchModel) {

            DateTime endDateTime = DateTimeUtil.ParseDate(rankMatchModel.EndTime);
            // Negative once the match has ended; MakeRestTimeString receives it unchanged.
            TimeSpan restTimeSpan = endDateTime - _rootController.CurrentDateTime;

            _termText.SetValue(Utils.MakeRestTimeString(restTimeSpan));
            _matchTitleText.text = rankMatchModel.Name;
        }

        private void _SetDataStar(UserRankMatchModel userRankMatchModel, RankMatchService rankMatchService) {
            // Sランクは星の代わりに総合ランク表示を使う
            if (userRankMatchModel.Rank == SRANK_ID) {
                // For S rank, StartNum is shown as the total-rank number in place of the star row
                // and is also passed to the container's star count.
                _totalRankContainer.gameObject.SetActive(true);
                _rankStarsContainer.gameObject.SetActive(false);
                _rankMatchContainer.SetStarCount(userRankMatchModel.StartNum);
                _totalRankText.text = string.Format(TEMPLATE_TOTAL_RANK, userRankMatchModel.StartNum);
            } else {

                _totalRankContainer.gameObject.SetActive(false);
                _rankStarsContainer.gameObject.SetActive(true);

                // Only non-S ranks reach here; FindRank supplies StarBaseNum, which the star row
                // uses together with StartNum.
                RankModel rankModel = rankMatchService.FindRank(userRankMatchModel.Rank);
                _rankStarsContainer.SetData(userRankMatchModel.StartNum, (uint)rankModel.StarBaseNum);
            }
        }

        private void _SetDataForRankingWindow(
            TimeSpan restTimeSpan,
            TransactionObject.RankData rankData,
            string rankString,
            Model.Profile.UserProfile userProfile,
            RankMatchModel rankMatchModel,
            UserRankMatchModel userRankMatchModel
        ) {
            var rankingService = _rootController.ServiceManager.RankingService;

            // Both pages are looked up by the match's UniqueKey, the same key used for the
            // player's own rank data in SetData.
            TransactionObject.RankingPage rankingPage = rankingService.GetRankingPage(rankMatchModel.UniqueKey);
            TransactionObject.RankingPage topRankingPage = rankingService.GetTopRankingPage(rankMatchModel.UniqueKey);

            // Rank ids and the rate go to the window as given; only the ranking position uses the
            // "---" fallback, and the guardian id falls back to 0 without rank data.
            _rankingWindow.SetRankMatchRankingData(
                Utils.MakeRestTimeString(restTimeSpan),
                userProfile.UserProfileModel.UserName,
                userRankMatchModel.Rank,
                rankString,
                userRankMatchModel.Rate.ToString(),
                rankingPage,
                topRankingPage,
                (uint)(rankData == null ? 0 : rankData.GuardianCharacterId)
            );
        }
    }
}

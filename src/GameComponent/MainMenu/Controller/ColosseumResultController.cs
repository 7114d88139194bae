/*
 * Shows end-of-season results for event matches and rank matches on the main menu, and claims
 * their ranking rewards along the way. StartProcess uses the current JST time and a configured
 * extension in seconds to find the leagues and rank matches whose results still need showing, and
 * it handles only the first entry of each list. For each one it chains these steps: fetch the
 * player's ranks around self, write the final rank and claimed reward into a claim-achievement
 * transaction, commit it, then show the result UI. The event-match steps are appended before the
 * rank-match steps, so the event result comes first. Initialize must run before StartProcess,
 * because it creates the services used there.
 */
using System.Collections.Generic;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.MainMenu.UI;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.Colosseum.RankMatch;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Service;
using Mana.Service.Colosseum;
using Mana.Service.Reward;
using Mana.TransactionObject;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.MainMenu.Controller
{
    public class ColosseumResultController : GameBehaviour
    {
        [SerializeField] private GameObject _eventMatchResultModalPrefab; // Unique
        [SerializeField] private GameObject _rankMatchModalPrefab; // Unique
        [SerializeField] private GameObject _eventMatchCutInPrefab; // Unique
        [SerializeField] private Transform _targetTransform; // Component配置先
        
        private EventMatchService _eventMatchService;
        private RankMatchService _rankMatchService;
        private RankingService _rankingService;
        
        /// <summary>
        /// Set by _SaveForRankMatch. It stays null when the rank match has no ranking reward.
        /// </summary>
        private RankMatchRankingReward _rankMatchRankingRewardModel;
        private List<RankMatchModel> _rankMatchModelList;
        private List<EventLeagueModel> _eventLeagueModelList;
        /// <summary>
        /// These event fields are filled by _SetupEventMatchData while StartProcess builds the
        /// flow. The save and display steps then read them, so those steps depend on that setup
        /// having run.
        /// </summary>
        private EventMatchModel _eventMatchModel;
        private EventLeagueModel _leagueModel;
        private EventRankingReward _eventRankingRewardModel;
        private UserEventMatchModel _userEventMatchModel;
        private UserProfileService _userProfileService;

        public void Initialize()
        {
            _eventMatchService = new EventMatchService();
            _rankMatchService = new RankMatchService();
            _rankingService = new RankingService();
            _userProfileService = new UserProfileService();
        }

        public IObservable<Unit> StartProcess()
        {
            var variousRepository = new VariousRepository();
            var extensionSecond = variousRepository.UintValue("EVENT_MATCH_REWARD_EXTENSION_TIME");
            var currentDateTime = TimeManager.Instance.GetCurrentJSTTime();
            // Starts as a single Unit so the optional steps below can be appended to it. If both
            // lists are empty, the caller gets only this value and nothing is shown.
            IObservable<Unit> workflow = Observable.ReturnUnit();
            _eventLeagueModelList = _eventMatchService.GetNeedDisplayResults(currentDateTime, extensionSecond);
            _rankMatchModelList = _rankMatchService.GetNeedDisplayResults(currentDateTime, extensionSecond);
            // _SetupEventMatchData runs now, while the flow is being built, so the event models
            // are ready before any step executes.
            if (_NeedDisplayEventMatchResult())
            {
                // _SaveForEventMatch fills this transaction and the next step commits it, so the
                // rank, the claim and the reward items persist together or not at all.
                var tx = new StorableClaimAchievementTransaction();
                _SetupEventMatchData();
                
                workflow = workflow
                    .UsingConnectingOverlayWith(_ => _rankingService.SakashoGetRanksAroundSelf(_eventLeagueModelList[0].UniqueKey))
                    .RethrowIfSakashoException()
                    .ShowDialogIfGameException()
                    .ShowDialogIfGameFatalException()
                    .UsingConnectingOverlayWith(_ => _SaveForEventMatch(tx))
                    .SelectMany(resultFlag =>
                    {
                        // If no self rank data was found, nothing was stored, so a default result
                        // is emitted instead of committing. The chain still reaches
                        // _EventMatchDefered, which decides from the user model whether anything
                        // is shown.
                        if (resultFlag)
                        {
                            return tx.Commit();
                        }
                        return Observable.Return(new SakashoClaimAchievementPrizesAndSave.Result());
                    })
                    .RethrowIfSakashoException()
                    .ShowDialogIfGameException()
                    .ShowDialogIfGameFatalException()
                    .SelectMany(_ => _EventMatchDefered());
            }

            if (_NeedDisplayedRankMatchResult())
            {
                var tx = new StorableClaimAchievementTransaction();
                // The display parameters are computed now from the stored user rank match, before
                // the save step runs. _SaveForRankMatch later adds the ranking reward, and
                // _RankMatchDefered overwrites finalRankNum.
                var param = _MakeRankMatchDeferedParams();
                var rankMatchModel = _rankMatchModelList[0];
                
                workflow = workflow
                    .UsingConnectingOverlayWith(_ => _rankingService.SakashoGetRanksAroundSelf(rankMatchModel.UniqueKey))
                    .RethrowIfSakashoException()
                    .ShowDialogIfGameException()
                    .ShowDialogIfGameFatalException()
                    .UsingConnectingOverlayWith(_ => _SaveForRankMatch(rankMatchModel, param, tx))
                    .SelectMany(resultFlag =>
                    {
                        if (resultFlag)
                        {
                            return tx.Commit();
                        }
                        // Unlike the event flow, a false result ends this branch with no value.
                        // The following SelectMany then never calls _RankMatchDefered, and no rank
                        // result modal is shown.
                        return Observable.Empty<SakashoClaimAchievementPrizesAndSave.Result>();
                    })
                    .RethrowIfSakashoException()
                    .ShowDialogIfGameException()
                    .ShowDialogIfGameFatalException()
                    .SelectMany(_ => _RankMatchDefered(param));
            }
            
            // None of the chained steps run until the caller subscribes. The setup and parameter
            // calls above have already run by this point.
            return workflow;
        }

        private bool _NeedDisplayEventMatchResult()
        {
            return _eventLeagueModelList.Count > 0;
        }
        
        private bool _NeedDisplayedRankMatchResult()
        {
            return _rankMatchModelList.Count > 0;
        }

        private void _SetupEventMatchData()
        {
            MANA_ASSERT.IsNotNull(_eventLeagueModelList);
            MANA_ASSERT.Assert(_eventLeagueModelList.Count > 0, ErrorCode.UNEXPECTED_VALUE);

            _leagueModel = _eventLeagueModelList[0];
            _eventMatchModel = _eventMatchService.GetEventMatchModel(_leagueModel.EventID);
            _userEventMatchModel = _eventMatchService.GetUserEventMatchByEventLeagueId(_leagueModel.ID);

            MANA_ASSERT.IsNotNull(_userEventMatchModel);
        }
        
        private IObservable<bool> _SaveForEventMatch(IStorableClaimAchievementTransaction tx)
        {
            MANA_ASSERT.IsNotNull(_userEventMatchModel);
            var rankData = _rankingService.GetSelfRankData(_userProfileService.CreateCurrentUserProfile(), _leagueModel.UniqueKey);
            // A null result means there is no rank to record. Returning false tells StartProcess
            // to skip the commit.
            if (rankData == null)
            {
                return Observable.Return(false);
            }
            
            // The final rank, the reward claim and the granted reward items are all written into
            // tx, so they persist only when StartProcess commits it.
            _userEventMatchModel.UpdateFinalRankOrder(rankData.Rank);
            _userEventMatchModel.ClaimReward();
            _eventMatchService.Store(_userEventMatchModel, tx);
            
            // The reward is looked up from the user model after ClaimReward and Store, and is kept
            // for the result modal.
            _eventRankingRewardModel = _eventMatchService.GetReward(_userEventMatchModel);

            var rewardService = new RewardService();
            rewardService.GiveRewardList(_eventRankingRewardModel.ToRankingReward().GetRewardModelList(), tx);
            return Observable.Return(true);
        }

        private IObservable<Unit> _EventMatchDefered()
        {
            // Without a claimed reward there is nothing to show, so the flow completes at once.
            if (!_userEventMatchModel.HasGotReward())
            {
                return Observable.ReturnUnit();
            }
            
            // The returned subject emits only when the result modal, which is handed this subject,
            // pushes to it. The caller's flow therefore waits until the modal finishes. The result
            // modal itself opens from the cut-in's close callback.
            var subject = new Subject<Unit>();
            var eventMatchCutIn = CommonUITools.SpawnPrefab<EventMatchCutIn>(_eventMatchCutInPrefab, _targetTransform);
            
            eventMatchCutIn.ShowClose(
                _userEventMatchModel.EventId,
                () =>
                {
                    // The rank to display is looked up from the user's rank ID at the moment the
                    // modal opens.
                    var rankModel = _rankMatchService.FindRank(_userEventMatchModel.RankId);
                    var resultModal = CommonUITools.SpawnPrefab<EventMatchResultModal>(_eventMatchResultModalPrefab, _targetTransform);
                    resultModal.SetCardInfoRepository(new CardInfoRepository());
                    resultModal.Show(
                        _eventMatchModel,
                        _leagueModel,
                        _eventRankingRewardModel,
                        _userEventMatchModel,
                        _userEventMatchModel.FinalRankOrder,
                        rankModel,
                        subject);
                }
            );
            return subject;
        }
        
        private IObservable<bool> _SaveForRankMatch(RankMatchModel rankMatchModel, RankMatchResultParam param, IStorableClaimAchievementTransaction tx)
        {
            var userRankMatchModel = _rankMatchService.GetNeedDisplayResult(rankMatchModel.ID);
            MANA_ASSERT.IsNotNull(userRankMatchModel);

            var rankData = _rankingService.GetSelfRankData(_userProfileService.CreateCurrentUserProfile(), rankMatchModel.UniqueKey);
            if (rankData == null)
            {
                return Observable.Return(false);
            }
            
            userRankMatchModel.UpdateFinalRankOrder((uint) rankData.Rank);
            userRankMatchModel.ClaimReward();
            _rankMatchService.Store(userRankMatchModel, tx);

            _rankMatchRankingRewardModel = _rankMatchService.GetReward(userRankMatchModel);

            // A rank match may have no ranking reward. The claim is still stored and true is
            // returned, so the transaction commits without any reward items.
            if (_rankMatchRankingRewardModel != null)
            {
                param.rankingReward = _rankMatchRankingRewardModel.ToRankingReward();
                var rewardService = new RewardService();
                rewardService.GiveRewardList(param.rankingReward.GetRewardModelList(), tx);
            }
            return Observable.Return(true);
        }

        private IObservable<Unit> _RankMatchDefered(RankMatchResultParam param)
        {
            // Self rank data is read again here rather than passed on from the save step. If it is
            // missing, no modal is shown and the flow completes.
            var rankData = _rankingService.GetSelfRankData(_userProfileService.CreateCurrentUserProfile(), _rankMatchModelList[0].UniqueKey);
            if (rankData == null)
            {
                return Observable.ReturnUnit();                
            }
            
            // Replaces the finalRankNum that _MakeRankMatchDeferedParams took from the stored
            // model with the rank just read.
            param.finalRankNum = (uint) rankData.Rank;
            
            var resultModal = CommonUITools.SpawnPrefab<RankMatchResultModal>(_rankMatchModalPrefab, _targetTransform);
            
            var subject = new Subject<Unit>();
            resultModal.Show(param, subject);
            return subject;
        }

        /// <summary>
        /// Builds the modal values from four sources: the first rank match, the user's stored
        /// result in it, the rank reached, and the rank at which the next rank match starts.
        /// </summary>
        private RankMatchResultParam _MakeRankMatchDeferedParams()
        {
            var currentRankMatch = _rankMatchModelList[0]; // 戦闘したのはこのランクマッチ
            var nextRankMatch = _rankMatchService.GetNextRankMatch(currentRankMatch); // 次のランクマッチ

            var needDisplayUserRankMatch = _rankMatchService.FindOrCreateBaseUserRankMatchModel(currentRankMatch.ID);
            var finalRank = _rankMatchService.FindRank(needDisplayUserRankMatch.Rank); // 戦闘した結果のrank
            var nextRank = _rankMatchService.FindRank(finalRank.NextInitRankId); // 戦闘した結果のrankの次のランクマッチの初期位置

            // hasBonus is true when the rank reached grants starting stars next time, and
            // hasRankUp is true when the next initial rank differs from the rank reached. For
            // example, rank ID 5 with NextInitRankId 6 and NextInitStarNum 2 gives hasRankUp true,
            // hasBonus true and nextInitStarNum 2. NextInitRankId 5 with NextInitStarNum 0 makes
            // both false.
            var param = new RankMatchResultParam
            {
                currTitle = currentRankMatch.Name,

                finalRankId = finalRank.ID,
                finalRankName = finalRank.RankName,
                finalStarNum = (int) needDisplayUserRankMatch.StartNum,
                finalRankNum = needDisplayUserRankMatch.FinalRankOrder,
                finalRatingNum = needDisplayUserRankMatch.Rate,

                isFinalELORateRankMatch = currentRankMatch.IsELORateRankMatch(),
                hasBonus = finalRank.NextInitStarNum > 0, 
                hasRankUp = finalRank.NextInitRankId != finalRank.ID,

                nextTitle = nextRankMatch.Name,
                nextRankId = nextRank.ID,
                nextRankName = nextRank.RankName,
                nextStarBaseNum = nextRank.StarBaseNum,
                nextInitStarNum = finalRank.NextInitStarNum,
            };
            return param;
        }
    }
}

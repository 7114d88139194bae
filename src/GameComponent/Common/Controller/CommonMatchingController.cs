/*
 * Runs random PvP matching for rank, event and free battles. _Initialize must run first: it fixes
 * _now, creates MatchingLogic and loads the config values that the later steps read.
 * _ExecuteMatchingLogic reads the player's profile, rank, rate, win/loss counts and ranking from
 * the matching parameter dictionary, decides whether the shorter rank-beginner timeout applies,
 * and passes all of it to MatchingLogic before starting. When a human opponent is found, the base
 * class builds the battle scene parameters and this class adds initial mana and the event id. On
 * timeout it may instead build a CPU battle from PvpCpuUser master data, record that CPU match in
 * a per-user adjust model, and switch scenes itself.
 */
using TeldaRel.Transaction;
using Mana.Framework.GameComponent;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.BattleNetwork;
using Mana.Model.Battle;
using Mana.Model.PlayerData;
using Mana.Model.MasterData;
using Mana.Model.Profile;
using Mana.Service;
using Mana.Service.Deck;
using Mana.Model.Deck;
using Mana.Model;
using Mana.Model.SceneParameter;
using System;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.GameComponent.Common.UI.Matching;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using UniRx;
using MIDEFEN.Repository;
using UnityEngine;

namespace Mana.GameComponent.Common.Controller
{
    public class CommonMatchingController : RandomMatchingControllerBase<MatchingLogic>
    {
        /// <summary>
        /// Timeout for rank-match beginners. It is shorter than the 20000.0 used in every other
        /// case, so beginners reach _OnTimeout and its CPU branch sooner. The field is static but
        /// not readonly.
        /// </summary>
        private static double _RANK_MATCH_BEGINNER_TIMEOUT = 5000.0;
        /// <summary>
        /// Captured once in _Initialize. The adjust-model checks and counters and the CPU match's
        /// current rank all use this instant rather than the time of the timeout.
        /// </summary>
        private DateTime _now;
        private TipsRepository _tipsRepository;
        /// <summary>
        /// Reset at the start of each _ExecuteMatchingLogic run. _SwitchCPU still falls back to a
        /// zero Rate if it is null.
        /// </summary>
        private Rate _selfRate;
        private Ranking _selfRanking;
        /// <summary>
        /// Read in _Initialize. In ELO rank matches, a player rank ID at or below this value blocks
        /// the CPU fallback.
        /// </summary>
        private uint _stopCpuMatchingRankId;

        VariousRepository _variousRepository;

        private EventMatchRepository _eventMatchRepository;

        /// <summary>
        /// Created lazily by _MatchingAdjust_GetRepo; use that method rather than this field.
        /// </summary>
        private Mana.Repository.PlayerData.UserMatchingAdjustRepository _userMatchingAdjustRepository;

        protected override void _Initialize()
        {
            _now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            _matchingLogic = new MatchingLogic(
                 _realtimeNet,
                 this
                 );
            _tipsRepository = new TipsRepository(MasterContextMap.Default);
            var tipsList = _tipsRepository.CreateAvailableTipsList();
            _modalWindowManager.Get<CommonMatchingModalWindow>().InitializeTipsList(tipsList);

            _variousRepository = new VariousRepository();
            // uint.Parse throws if the stored value is missing or not numeric, which makes
            // initialization fail.
            _stopCpuMatchingRankId = uint.Parse(_variousRepository.Value("STOP_CPU_MATCHING_RANK_ID"));
            _eventMatchRepository = new EventMatchRepository(MasterContextMap.Default);
        }

        protected override void _ExecuteMatchingLogic()
        {
            // These are direct indexer casts, so the UserProfile and UserRank keys must be present
            // or a KeyNotFoundException is thrown.
            var selfProfile = (UserProfile)_matchingParamDictionary[MatchingParamKey.UserProfile.ToString()];
            var selfRank = (RankModel)_matchingParamDictionary[MatchingParamKey.UserRank.ToString()];
            UserRankMatchModel selfRankMatchMode = null;
            UserEventMatchModel selfEventMatch = null;
            // Zeroed on every run so that free battles, or rank and event battles without their
            // model, start matching with rate 0, ranking 0 and no wins or losses.
            _selfRate = new Rate(0);
            _selfRanking = new Ranking(0);
            _winNum = 0;
            _loseNum = 0;
            if (_matchingParamDictionary.ContainsKey(MatchingParamKey.RankingOrder.ToString()))
            {
                // The boxed value is unboxed as uint and then converted to int. Unboxing a boxed
                // uint straight to int would throw InvalidCastException.
                _selfRanking = new Ranking((int)(uint)_matchingParamDictionary[MatchingParamKey.RankingOrder.ToString()]);
            }

            // 初心者対戦フラグ
            bool isRankMatchBeginner = false;

            // レートを取得
            switch (_battleType)
            {
                case BattleType.RankBattle:
                    if (_matchingParamDictionary.ContainsKey(MatchingParamKey.UserRankMatch.ToString()))
                    {
                        selfRankMatchMode = (Model.PlayerData.UserRankMatchModel)_matchingParamDictionary[MatchingParamKey.UserRankMatch.ToString()];
                        _selfRate = new Rate((int)selfRankMatchMode.Rate);
                        _winNum = (int)selfRankMatchMode.WinNum;
                        _loseNum = (int)selfRankMatchMode.LoseNum;

                        // 初心者対戦の条件チェック
                        // DBからMaxランクの閾値を取得
                        var threshold = _variousRepository.UintValue("BEGINNER_MATCHING_THRESHOLD_RANK_ID");

                        // A configured value of 0 counts as unset, so Config.DEFAULT_RANK_ID is
                        // used instead.
                        var rankId = (threshold > 0) ? threshold : Config.DEFAULT_RANK_ID;

                        // Example with rankId 10: MaxRank 12 and ContinuousWinNum 0 gives true.
                        // MaxRank 12 with ContinuousWinNum 1 gives false, and MaxRank 9 also gives
                        // false.
                        if (selfRankMatchMode.MaxRank >= rankId && selfRankMatchMode.ContinuousWinNum == 0)
                        {
                            // 閾値を超えている
                            isRankMatchBeginner = true;
                        }
                    }
                    break;
                case BattleType.EventBattle:
                    if (_matchingParamDictionary.ContainsKey(MatchingParamKey.UserEventMatch.ToString()))
                    {
                        selfEventMatch = (UserEventMatchModel)_matchingParamDictionary[MatchingParamKey.UserEventMatch.ToString()];
                        _selfRate = new Rate((int)selfEventMatch.Rate);
                        _winNum = (int)selfEventMatch.WinNum;
                        _loseNum = (int)selfEventMatch.LoseNum;
                        var eventMatch = _eventMatchRepository.CreateById(selfEventMatch.EventId);
                    }
                    break;
                default:
                    break;
            }

            // パラメータをセット
            var maxPlayBattleCountRewardThreshold = new VariousRepository().UintValue("PVP_NUM_DIVIDE_RATE");
            // Must come before StartMatching. _SwitchCPU later reads the "userDeck" entry back
            // from GetMessageParams, and _OnTimeout reads IsRankMatchBeginner from this logic.
            _matchingLogic.SetupMatchingParams(
                _userDeck,
                _battleType,
                selfProfile,
                selfRank,
                selfEventMatch,
                selfRankMatchMode,
                _winNum,
                _loseNum,
                _selfRate,
                _selfRanking,
                maxPlayBattleCountRewardThreshold,
                isRankMatchBeginner
                );
            // マッチング開始
            if (isRankMatchBeginner)
            {
                _matchingLogic.StartMatching(_RANK_MATCH_BEGINNER_TIMEOUT);
            }
            else
            {
                _matchingLogic.StartMatching(20000.0);
            }
        }

        protected override BattleSceneParam _GetBattleSceneParam(JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId)
        {
            // The base class builds the human-versus-human parameters; this override only adds
            // initial mana and, for event battles, the event id.
            var param = base._GetBattleSceneParam(selfJoinedUser, opponentJoinedUser, firstAttackerUserId);

            // 初期マナをセットする
            var isSelfFirst = firstAttackerUserId == selfJoinedUser.UserId;
            // This is the same helper the CPU path uses, so the initial mana pairs follow the same
            // first-attacker rule in both paths.
            _SetInitMana(param, isSelfFirst);

            //イベントバトル情報があれば追加
            if (_battleType == BattleType.EventBattle && _matchingParamDictionary.ContainsKey(MatchingParamKey.UserEventMatch.ToString()))
            {
                var selfEventbattle = (UserEventMatchModel)_matchingParamDictionary[MatchingParamKey.UserEventMatch.ToString()];
                param.SetEventMatchId(selfEventbattle.EventId);
            }

            return param;
        }

        protected override void _OnPreSwitchScene()
        {
            // Loads the adjust model (or a fresh default), applies ResetCount and stores it, so
            // leaving through a normal scene switch clears the counts built up by CPU fallbacks.
            _MatchingAdjust_ResetModel();
        }

        #region タイムアウト時のエラー画面。現状はNPC対戦に自動遷移する
        /// <summary>
        /// Free battles always go to the CPU. Other battle types need a PvpCpuUser first. Beginners
        /// then go to the CPU without the adjust-model checks and without a counter update.
        /// Everyone else goes to the CPU only if the model allows it at _now and the rank or event
        /// rules permit; otherwise the base timeout runs and the not-matching window is shown.
        /// </summary>
        protected override void _OnTimeout()
        {
            //NPC対戦に自動遷移する(現状の暫定仕様)
            var userMatchingAdjust = _MatchingAdjust_GetModel();
            if (_battleType == BattleType.FreeBattle)
            {
                // The free-battle branch skips _HasPvpCpuUser, so the assertion inside _SwitchCPU
                // is the only null check on the CPU user here.
                _SwitchCPU();
            }
            else if (_HasPvpCpuUser())
            {
                if (_matchingLogic.IsRankMatchBeginner)
                {
                    _SwitchCPU();
                }
                else if (userMatchingAdjust.CanMatchCPU(_now) && _MatchingAdjust_NeedSwitchCPU() && _CanCPUMatching())
                {
                    _SwitchCPU();
                    // Recorded only after _SwitchCPU has built the scene parameters, so the
                    // beginner and free-battle fallbacks never add to the counters.
                    _MatchingAdjust_UpdateModel(userMatchingAdjust);
                }
                else
                {
                    base._OnTimeout();

                    _modalWindowManager.Get<CommonMatchingModalWindow>().SwitchNotMatching();
                }
            }
            else
            {
                base._OnTimeout();

                _modalWindowManager.Get<CommonMatchingModalWindow>().SwitchNotMatching();
            }
        }

        /// <summary>
        /// CPUユーザーが存在するか
        /// </summary>
        /// <returns></returns>
        private bool _HasPvpCpuUser()
        {
            // Uses the indexer, so the PvpCpuUser key must exist even when its value is null; a
            // missing key throws instead of returning false.
            var cpuUser = (PvpCpuUser)_matchingParamDictionary[MatchingParamKey.PvpCpuUser.ToString()];
            if (cpuUser == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// CPUマッチングが可能か
        /// </summary>
        /// <returns></returns>
        private bool _CanCPUMatching()
        {
            // Any battle type other than rank or event is allowed without a check.
            if (_battleType == BattleType.RankBattle)
            {
                return _CanCPUMatchingRank();
            }
            else if (_battleType == BattleType.EventBattle)
            {
                return _CanCPUMatchingEvent();
            }
            // フリー対戦はそもそも順位が表示されないので判定しない
            return true;
        }

        private bool _CanCPUMatchingRank()
        {
            if (_battleType == BattleType.RankBattle)
            {
                var userRankMatch = (UserRankMatchModel)_matchingParamDictionary[MatchingParamKey.UserRankMatch.ToString()];
                // Rank matches that are not ELO-rated always allow the CPU fallback.
                if (userRankMatch.IsELORateRankMatch() == false)
                {
                    return true;
                }

                var selfRank = (Mana.Model.MasterData.RankModel)_matchingParamDictionary[MatchingParamKey.UserRank.ToString()];
                // Example with _stopCpuMatchingRankId 20: rank ID 20 gives false (no CPU), and
                // rank ID 21 gives true.
                if (selfRank.ID <= _stopCpuMatchingRankId)
                {
                    return false;
                }
            }

            // フリー対戦はそもそも順位が表示されないので判定しない
            return true;
        }

        private bool _CanCPUMatchingEvent()
        {
            if (_battleType == BattleType.EventBattle)
            {
                var userEventMatch = (UserEventMatchModel)_matchingParamDictionary[MatchingParamKey.UserEventMatch.ToString()];

                var eventMatch = _eventMatchRepository.CreateById(userEventMatch.EventId);

                // Looked up again from master data on each call, using the event id stored in the
                // user's event-match model.
                return eventMatch.DisableCPUMatch == false;
            }

            return true;
        }

        private void _SwitchCPU()
        {
            // Set before the scene parameters are built, so the view switches to its found state
            // even though no network match happened.
            State = PvPViewState.MatchingState.Found;

            var cpuUser = (PvpCpuUser)_matchingParamDictionary[MatchingParamKey.PvpCpuUser.ToString()];
            MANA_ASSERT.IsNotNull(cpuUser, "PvpCpuUser is null");
            var pvpCpuMaster = cpuUser.PvpCpuModel;
            // The CPU always takes user id 0. That is the value the coin flip below compares
            // against when the CPU attacks first.
            uint cpuUserId = (uint)0;

            // CPUのデッキ
            var cpuCardList = pvpCpuMaster.CardIds.ToList();
            // A throwaway deck with zero and empty fields is built only so that
            // CheckBanCardAndReplace can run on the card list; the resulting CardIdList is what
            // the battle uses.
            var cpuDeck = new UserDeck(0, string.Empty, 0, 0, cpuCardList, string.Empty);
            cpuDeck.CheckBanCardAndReplace();
            var cpuUserCardIdList = cpuDeck.CardIdList.ToList();

            var cpuGuardian = new GuardianService().CreateById(pvpCpuMaster.GuardianId);
            //自身の情報を取得
            var profileService = new UserProfileService();
            var profile = profileService.CreateCurrentUserProfile();
            var rank = profileService.CreateCurrentUserRank(_now);

            // The deck ID comes from the parameters MatchingLogic received in SetupMatchingParams.
            // The deck is then reloaded from the local repository and its cards go through the
            // same ban replacement as the CPU deck.
            var userDeckId = ((UserDeck)_matchingLogic.GetMessageParams()["userDeck"]).ID;
            // ユーザーデッキ
            var userDeckData = new UserDeckRepository().CreateById(userDeckId);
            var userId = profile.UserProfileModel.SakashoUserId;
            var userCardList = userDeckData.CardIds.ToList();
            var selfDeck = new UserDeck(0, string.Empty, 0, 0, userCardList, string.Empty);
            selfDeck.CheckBanCardAndReplace();
            var userUserCardIdList = selfDeck.CardIdList.ToList();
            var selfGuardian = new GuardianService().CreateById(userDeckData.GuardianId);

            // A 50/50 draw: values below 0.5 make the player attack first; otherwise the CPU (id
            // 0) attacks first.
            var firstAttackerUserId = (UnityEngine.Random.value < 0.5) ? userId : cpuUserId;
            // The arguments are positional, with the player's values before the CPU's in each
            // pair. The player's rate and ranking fall back to zero when unset, and the CPU's
            // ranking is always 0.
            var sceneParam = new BattleSceneParam(
                _battleType,
                userId,
                cpuUserId,
                userUserCardIdList.ToArray(),
                cpuUserCardIdList.ToArray(),
                selfGuardian,
                cpuGuardian,
                Config.INITIAL_LIFE,
                Config.INITIAL_LIFE,
                profile.UserProfileModel.UserName,
                pvpCpuMaster.CpuName,
                profile.CurrentTitleModel.Name,
                cpuUser.CurrentTitleModel.Name,
                rank.ID,
                cpuUser.PvpCpuModel.RankId,
                0,
                0,
                _winNum,
                _loseNum,
                0,
                1,
                // 先攻主/後攻主のランダム
                firstAttackerUserId,
                _selfRate ?? new Rate(0),
                new Rate(pvpCpuMaster.Rate),
                _selfRanking ?? new Ranking(0),     // 自分の順位
                new Ranking(0)      // 相手not存在
            );
            var battleName = (string)_matchingParamDictionary[MatchingParamKey.BattleName.ToString()];
            var subBattleName = (string)_matchingParamDictionary[MatchingParamKey.SubBattleName.ToString()];
            sceneParam.SetBattleTitle(battleName, subBattleName);

            // 背景設定
            var backgroundCandidateList = (List<BattleBackgroundModel>)_matchingParamDictionary[MatchingParamKey.BackgroundCandidateList.ToString()];
            // Picks one background at random from the candidates given by the caller; its id and
            // BGM name both come from that one model.
            BattleBackgroundModel backgroundModel = backgroundCandidateList.RandomElementAt();
            sceneParam.SetBackground(backgroundModel.BackgroundId, backgroundModel.BgmName);

            // 初期マナ設定
            _SetInitMana(sceneParam, firstAttackerUserId == userId);

            // AIロジックタイプ設定
            sceneParam.SetAILogic(pvpCpuMaster.AILogicType, pvpCpuMaster.AILogicId);
            // CPU強制モードを設定
            sceneParam.ChangeForceCPUMode(true);

            //イベントバトル情報があれば追加
            if (_battleType == BattleType.EventBattle && _matchingParamDictionary.ContainsKey(MatchingParamKey.UserEventMatch.ToString()))
            {
                var selfEventMatch = (UserEventMatchModel)_matchingParamDictionary[MatchingParamKey.UserEventMatch.ToString()];
                sceneParam.SetEventMatchId(selfEventMatch.EventId);
            }

            // 通信タイプがなんでもバトルしに行く
            SceneSwitcher.SwitchScene(Scenes.Battle, sceneParam);
        }
        #endregion

        /// <summary>
        /// Only the first model's mana values are used, but the whole list is passed on. An empty
        /// list sets no mana. The model's Self values go to whoever attacks first: with Self 3/3
        /// and Opponent 4/4, a player attacking second gets 4/4 and the opponent gets 3/3.
        /// </summary>
        private void _SetInitMana(BattleSceneParam sceneParam, bool isSelfFirst = true)
        {
            var list = (List<InitPlacementModel>)_matchingParamDictionary[MatchingParamKey.InitPlacementModelList.ToString()];
            if (list.Count != 0)
            {
                var model = list.First();
                if (isSelfFirst)
                {
                    sceneParam.SetInitialMana(
                        model.SelfInitialMana,
                        model.SelfInitialMaxMana,
                        model.OpponentInitialMana,
                        model.OpponentInitialMaxMana,
                        list);
                }
                else
                {
                    sceneParam.SetInitialMana(
                        model.OpponentInitialMana,
                        model.OpponentInitialMaxMana,
                        model.SelfInitialMana,
                        model.SelfInitialMaxMana,
                        list);
                }
            }
        }

        #region リセマラ対策
        /// <summary>
        /// Creates the repository once per controller instance and reuses it for reads and stores.
        /// </summary>
        private UserMatchingAdjustRepository _MatchingAdjust_GetRepo()
        {
            if (_userMatchingAdjustRepository == null)
            {
                _userMatchingAdjustRepository = new UserMatchingAdjustRepository();
            }
            return _userMatchingAdjustRepository;
        }

        private Mana.Model.PlayerData.UserMatchingAdjustModel _MatchingAdjust_GetModel()
        {
            var repo = _MatchingAdjust_GetRepo();
            // The adjust data is a single record with fixed id 1. If it does not exist yet, a
            // default model with zero counts is built instead; it is only written when a store
            // happens.
            var model = repo.CreateById(1);
            if (model == null)
            {
                model = new UserMatchingAdjustModel(1, 0, 0, string.Empty);
            }
            return model;
        }

        private bool _MatchingAdjust_NeedSwitchCPU()
        {
            return _battleType == Mana.Model.Battle.BattleType.RankBattle ||
                _battleType == Mana.Model.Battle.BattleType.EventBattle;
        }

        /// <summary>
        /// Increments the rank or event counter at _now, then calls CheckLimit with limits that
        /// have a floor. A configured 0 or 1 for either CHEAT_TIMES becomes 2, and a
        /// PVP_MATCHING_WITHOUT_NPC_TIME of 600 becomes 900.
        /// </summary>
        private void _MatchingAdjust_UpdateModel(Mana.Model.PlayerData.UserMatchingAdjustModel userMatchingAdjust)
        {
            switch (_battleType)
            {
                case Mana.Model.Battle.BattleType.RankBattle:
                    userMatchingAdjust.IncNumCPUMatchedRank(_now);
                    break;
                case Mana.Model.Battle.BattleType.EventBattle:
                    userMatchingAdjust.IncNumCPUMatchedEvent(_now);
                    break;
                default:
                    break;
            }

            var variousRepository = new VariousRepository();
            var limitConfigRank = Math.Max(variousRepository.UintValue("RANK_MATCH_CHEAT_TIMES"), 2u);
            var limitConfigEvent = Math.Max(variousRepository.UintValue("EVENT_MATCH_CHEAT_TIMES"), 2u);
            var limitConfigFree = Math.Max(variousRepository.UintValue("PVP_MATCHING_WITHOUT_NPC_TIME"), 900u);
            userMatchingAdjust.CheckLimit(_now, limitConfigRank, limitConfigEvent, limitConfigFree);

            var repository = _MatchingAdjust_GetRepo();
            var dao = new StorableDaoTransaction();
            repository.Store(userMatchingAdjust, dao);
            // The commit's result is not used, and no state depends on it.
            dao.Commit().Subscribe((obj) =>
            {
                // ステータスなどに影響が出ない為、処理なし
            });
        }

        private void _MatchingAdjust_ResetModel()
        {
            var repository = _MatchingAdjust_GetRepo();
            var userMatchingAdjust = _MatchingAdjust_GetModel();
            // Unlike _MatchingAdjust_UpdateModel, no CheckLimit runs here; the counts are reset
            // and stored as they are.
            userMatchingAdjust.ResetCount();
            var dao = new StorableDaoTransaction();
            repository.Store(userMatchingAdjust, dao);
            dao.Commit().Subscribe((obj) =>
            {
                // ステータスなどに影響が出ない為、処理なし
            });
        }
        #endregion
    }
}

/*
 * Base for random-match controllers that own a realtime network connection and a matching logic of
 * type RML, show the shared matching modal and track MatchingState. Initialize must run first: it
 * creates the network and wires the modal's cancel and reconnect to CancelMatching and
 * RestartMatching, then calls the subclass's _Initialize. StartMatching stores the deck, battle
 * type and parameter dictionary and sets Finding before subclass logic runs. The logic reports
 * back through the IMatchingHandler callbacks. Failures are acted on only while Finding. Success
 * builds a BattleSceneParam from both joined users and the stored dictionary, then switches to the
 * Battle scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mana.GameComponent.BattleNetwork;
using Mana.Framework.RealtimeNetwork;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Model.AnalysisLog;
using Mana.Service.Deck;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.SceneParameter;
using Mana.Model;
using static Mana.GameComponent.Common.UI.PvPViewState;
using Mana.Library;
using Mana.GameComponent.Common.UI.Matching;
using Mana.Model.MasterData;

namespace Mana.GameComponent.Common.Controller
{
    public abstract class RandomMatchingControllerBase<RML> : GameBehaviour, IMatchingHandler
        where RML : RandomMatchingLogicBase
    {
        /// <summary>
        /// Stays null until Initialize, so Update does nothing before then.
        /// </summary>
        protected INetwork _realtimeNet;
        /// <summary>
        /// Not assigned in this class; it must be set, normally in _Initialize, before
        /// ActivateListner or CancelMatching is called.
        /// </summary>
        protected RML _matchingLogic;
        protected BattleType _battleType;
        /// <summary>
        /// Must contain the BattleName, SubBattleName and BackgroundCandidateList keys, which are
        /// read when a match succeeds.
        /// </summary>
        protected Dictionary<string, object> _matchingParamDictionary;
        protected UserDeck _userDeck;
        protected int _winNum;
        protected int _loseNum;
        protected ModalWindowManager _modalWindowManager;

        protected abstract void _Initialize();

        protected abstract void _ExecuteMatchingLogic();

        // リアルタイムネットワーク処理を行うためにUpdateで実行する
        private void Update()
        {
            if (_realtimeNet != null)
            {
                _realtimeNet.CheckReliable();
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Forwarded only once a matching logic exists.
            _matchingLogic?.OnApplicationPause(pauseStatus);
        }

        public MatchingState State { get; protected set; }

        /// <summary>
        /// State is reset to None on every call, and the subclass hook runs last, so it can rely on
        /// the network and modal manager being set.
        /// </summary>
        public void Initialize(ModalWindowManager modalWindowManager, string multiplayServerAppId)
        {
            State = MatchingState.None;
            NetworkFactory.Config networkConfig = new NetworkFactory.Config();
            networkConfig.ApplicationId = multiplayServerAppId;
            _realtimeNet = NetworkFactory.Create(networkConfig);
            _modalWindowManager = modalWindowManager;
            // The cancel and reconnect handlers are attached through the modal manager's
            // initializer for CommonMatchingModalWindow.
            _modalWindowManager.SetInitializer<CommonMatchingModalWindow>(modalWindow =>
            {
                modalWindow.onCanceled += CancelMatching;
                modalWindow.onReconnect += RestartMatching;
            });
            // Matchingロジックの初期化
            _Initialize();
        }

        /// <summary>
        /// Needs Initialize first, because it uses the modal manager stored there.
        /// </summary>
        public void InitializeTipsList(List<TipsModel> tipsList)
        {
            CommonMatchingModalWindow modal = _modalWindowManager.Get<CommonMatchingModalWindow>();
            modal.InitializeTipsList(tipsList);
        }

        public void ActivateListner()
        {
            _matchingLogic.ActivateListener();
        }

        /// <summary>
        /// The arguments are kept because RestartMatching reuses them and _GetBattleSceneParam
        /// reads them after a match is found.
        /// </summary>
        public void StartMatching(UserDeck userDeck, BattleType battleType, Dictionary<string, object> matchingParamDictionary)
        {
            // マッチング内容保持
            _userDeck = userDeck;
            _battleType = battleType;
            _matchingParamDictionary = matchingParamDictionary;

            // マッチング中モーダル表示
            _modalWindowManager.Get<CommonMatchingModalWindow>().ShowStandardMatching();

            // Finding is set before the logic starts, so failure callbacks raised during the
            // search are not ignored.
            State = MatchingState.Finding;
            _ExecuteMatchingLogic();
        }

        public void CancelMatching()
        {
            _modalWindowManager.Get<CommonMatchingModalWindow>().Hide();
            // Setting Canceled makes any failure reported after the cancel a no-op in
            // OnMatchingFailure.
            State = MatchingState.Canceled;
            _matchingLogic.CancelMatching();
        }

        /// <summary>
        /// Reuses the deck, battle type and dictionary from the last StartMatching call.
        /// </summary>
        public void RestartMatching()
        {
            _modalWindowManager.Get<CommonMatchingModalWindow>().ShowStandardMatching();
            State = MatchingState.Finding;
            _ExecuteMatchingLogic();
        }

        public void OnMatchingNotFound()
        {
            // Changes only the modal view; the callers set State to NotFound themselves.
            _modalWindowManager.Get<CommonMatchingModalWindow>().SwitchNotMatching();
        }

        public void OnRoomCreated(string roomName)
        {
        }

        public void OnMatchingSuccess(JoinedUser selfJoinedUser,
                                      JoinedUser opponentJoinedUser,
                                      uint firstAttackerUserId)
        {
            // Found is set before the scene switch; _OnPreSwitchScene runs after the parameter is
            // built and before SwitchScene.
            State = MatchingState.Found;
            // バトル画面へ遷移
            BattleSceneParam param = _GetBattleSceneParam(selfJoinedUser, opponentJoinedUser, firstAttackerUserId);
            _OnPreSwitchScene();
            SceneSwitcher.SwitchScene(Scenes.Battle, param, string.Empty);
        }

        /// <summary>
        /// BattleSceneに遷移する前に行う処理
        /// </summary>
        protected virtual void _OnPreSwitchScene()
        {

        }

        /// <summary>
        /// Both players start with Config.INITIAL_LIFE; the remaining values are copied from the
        /// two JoinedUser records.
        /// </summary>
        protected virtual BattleSceneParam _GetBattleSceneParam(JoinedUser selfJoinedUser,
                                      JoinedUser opponentJoinedUser,
                                      uint firstAttackerUserId)
        {
            Guardian selfGuardian = new GuardianService().CreateById(selfJoinedUser.GuardianId);
            Guardian opponentGuardian = new GuardianService().CreateById(opponentJoinedUser.GuardianId);
            List<uint> selfCardList = selfJoinedUser.CardIds.ToList<uint>();
            List<uint> opponentCardList = opponentJoinedUser.CardIds.ToList<uint>();

            // バトルシーンパラメータ作成
            BattleSceneParam param = new BattleSceneParam(
                _battleType,
                selfJoinedUser.UserId,
                opponentJoinedUser.UserId,
                selfCardList.ToArray(),
                opponentCardList.ToArray(),
                selfGuardian,
                opponentGuardian,
                Config.INITIAL_LIFE,
                Config.INITIAL_LIFE,
                selfJoinedUser.UserName,
                opponentJoinedUser.UserName,
                selfJoinedUser.TitleName,
                opponentJoinedUser.TitleName,
                selfJoinedUser.RankId,
                opponentJoinedUser.RankId,
                selfJoinedUser.RandomSeed,
                opponentJoinedUser.RandomSeed,
                selfJoinedUser.WinNum,
                selfJoinedUser.LoseNum,
                opponentJoinedUser.WinNum,
                opponentJoinedUser.LoseNum,
                firstAttackerUserId, // ★後攻・先攻エンドはランダムマッチで決定する
                selfJoinedUser.Rate,
                opponentJoinedUser.Rate,
                selfJoinedUser.Ranking,
                opponentJoinedUser.Ranking);

            // sceneParameterのセット
            string battleName = (string)_matchingParamDictionary[MatchingParamKey.BattleName.ToString()];
            // A missing key throws KeyNotFoundException, and a value of another type throws
            // InvalidCastException during the cast.
            string subBattleName = (string)_matchingParamDictionary[MatchingParamKey.SubBattleName.ToString()];
            param.SetBattleTitle(battleName, subBattleName);

            // マッチングした時のバトルスキンを設定する
            bool isSelfFirstAttack = firstAttackerUserId == selfJoinedUser.UserId;
            List<BattleBackgroundModel> backgroundCandidateList = (List<BattleBackgroundModel>)_matchingParamDictionary[MatchingParamKey.BackgroundCandidateList.ToString()];

            // ランダム
            int randomSeed = isSelfFirstAttack ? selfJoinedUser.RandomSeed : opponentJoinedUser.RandomSeed;
            BattleBackgroundModel battleBackground = backgroundCandidateList.RandomElementAt(new System.Random(randomSeed));
            param.SetBackground(battleBackground.BackgroundId, battleBackground.BgmName);

            return param;
        }

        /// <summary>
        /// Ignored unless State is Finding, so a failure that arrives after a cancel or a success
        /// changes nothing.
        /// </summary>
        public void OnMatchingFailure(FailureReason reason)
        {
            if (State != MatchingState.Finding)
            {
                return;
            }
            switch (reason)
            {
                // 接続タイムアウト
                case FailureReason.TIMEOUT:
                    // A timeout is handled by the overridable hook, while every other reason marks
                    // NotFound and switches the modal.
                    _OnTimeout();
                    break;
                default:
                    State = MatchingState.NotFound;
                    OnMatchingNotFound();
                    break;
            }
        }

        /// <summary>
        /// 相手が見つからなかったときに呼ばれる
        /// </summary>
        protected virtual void _OnTimeout()
        {
            // マッチング失敗
            State = MatchingState.NotFound;
            // AnalysisLog送信（マッチングエラー（失敗））
            AnalysisLogManager.Enqueue(AnalysisLog_MATCHING_ERROR.Create(AnalysisLog_MATCHING_ERROR.MATCHING_ERROR_TYPE.TimeOut, _battleType));
            // The log is sent right away; this base version sets NotFound but does not switch the
            // modal, unlike the default branch above.
            AnalysisLogManager.SendQueued();
        }

        public void OnWaitingSyncUserCollection()
        {
            // Once users are being synchronised, the cancel button is hidden so the match can no
            // longer be cancelled from the modal.
            _modalWindowManager.Get<CommonMatchingModalWindow>().HideCancelButton();
        }
    }
}

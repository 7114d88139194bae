/*
 * Runs the battle start presentation in three phases. Each phase returns an AnimationResult that
 * is marked done at a chosen point, so the caller can wait on it. PlayBattleOpening fills and
 * opens the versus window. StartBackgroundEffect starts the BGM and the background camera
 * animation, whose events reveal the battle UI and guardians. StartDuelEffect opens the lane
 * titles while showing the menu and HUD. Initialize must come first, because every phase reads the
 * stored BattleInfo and BattleUI. The Debug variants show the same UI without the animations and
 * return results that are already done.
 */
using UnityEngine;

using Mana.Model.Battle;
using static Mana.Model.Config;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Battle.UI.Background;
using Mana.GameComponent.Battle.UI.Opening;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Sound;
using Mana.Model.Tutorial;
using Mana.Library.Animation;
using Mana.Model.EventMatch;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.MasterData;

namespace Mana.GameComponent.Battle.Controller
{
    /// <summary>
    /// バトル開始演出の管理
    /// </summary>
    public class BattleOpeningController : GameBehaviour
    {
        [SerializeField]
        private BackgroundNameContainer _backgroundNameContainer;

        [SerializeField]
        private GameObject _battleBasePanelObject;

        [SerializeField]
        private GameObject _battleMidBasePanelObject;

        /// <summary>バトル開始１体目の演出ウィンドウ</summary>
        [SerializeField]
        private BattleOpeningWindow _battleOpeningWindow;

        /// <summary>バトル開始２体目演出の各レーン内演出</summary>
        [SerializeField]
        private BattleOpeningTitleContainer _openingTitleContainer;
        
        /// <summary>
        /// Containers that _ShowEffectConcurrentlyWithDuelEffect shows directly, unlike the
        /// animator handlers below, which only receive opening triggers.
        /// </summary>
        [SerializeField]
        private global::Mana.GameComponent.Battle.UI.ManaCost.ManaIconContainer _selfManaIconContainer;
        [SerializeField]
        private global::Mana.GameComponent.Battle.UI.ManaCost.ManaIconContainer _opponentManaIconContainer;
        [SerializeField]
        private global::Mana.GameComponent.Battle.UI.TurnEnd.TurnEndContainer _turnEndContainer;
        [SerializeField]
        private global::Mana.GameComponent.Battle.UI.Deck.DeckContainer _selfDeckContainer;
        [SerializeField]
        private global::Mana.GameComponent.Battle.UI.Deck.DeckContainer _opponentDeckContainer;

        /// <summary>
        /// Animator handlers driven by _Trigger names: the background camera gets Show, and the
        /// others get Start from _ShowBattleUI and _ShowGuardian.
        /// </summary>
        [SerializeField]
        private AnimatorHandler _bgCameraAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _backgroundFieldAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _selfDeckContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _opponentDeckContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _selfFrameContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _opponentFrameContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _selfLifeContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _opponentLifeContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _selfManaIconContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _opponentManaIconContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _turnEndContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _selfGuardianContainerAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _opponentGuardianContainerAnimatorHandler;

        /// <summary>
        /// Values are used only through ToString as animator trigger names, so renaming a member
        /// changes the trigger that is sent.
        /// </summary>
        private enum _Trigger
        {
            /// <summary>背景->UI->Card->プレイヤー</summary>
            Start,
            /// <summary>背景->Card->UI->プレイヤー</summary>
            Show
        }

        private BattleInfo _battleInfo;
        private BattleUI _battleUI;

        public void Initialize(BattleInfo battleInfo, BattleUI battleUI)
        {
            _battleInfo = battleInfo;
            _battleUI = battleUI;
        }

        public AnimationResult PlayBattleOpening()
        {
            // forbidDraw is derived only for rank battles, from the rank match open at the current
            // JST time. hasSelfLive is true only for event battles whose current event match ends
            // after three losses. Both stay false for every other battle type.
            bool forbidDraw = false;
            bool hasSelfLive = false;
            
            if (_battleInfo.Type == BattleType.RankBattle)
            {
                var rankMatch = _battleUI.ServiceManager.RankMatchService.CurrentOpendRankMatch(TimeManager.Instance.GetCurrentJSTTime());
                forbidDraw = rankMatch.IsELORateRankMatch();
            } else if (_battleInfo.Type == BattleType.EventBattle)
            {
                var eventMatchService = _battleUI.ServiceManager.EventMatchService;
                var userEventMatch = eventMatchService.GetCurrentUserEventMatch(TimeManager.Instance.GetCurrentJSTTime());
                // With no current user event match, hasSelfLive stays false.
                if (userEventMatch != null)
                {
                    var eventMatch = _battleUI.ServiceManager.EventMatchService.GetEventMatchModel(userEventMatch.GetModel().EventId);
                    if (eventMatch.EventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
                    {
                        hasSelfLive = true;
                    }
                }
            }

            _battleOpeningWindow.SetSelfUser(_battleInfo.SelfUser, _battleInfo.Type, forbidDraw);
            _battleOpeningWindow.SetOpponentUser(_battleInfo.OpponentUser, _battleInfo.Type, _battleInfo.OpponentStartingWinNum, _battleInfo.OpponentStartingLoseNum, forbidDraw, hasSelfLive);


            var guardianRepository = _battleUI.ServiceManager.GuardianRepository;
            var selfGuardian = guardianRepository.CreateById(_battleInfo.SelfUser.GuardianId);
            var opponentGuardian = guardianRepository.CreateById(_battleInfo.OpponentUser.GuardianId);
            _battleOpeningWindow.SetSelfGuardian(selfGuardian);
            _battleOpeningWindow.SetOpponentGuardian(opponentGuardian, _battleInfo.InitParam.OptionalEnemyAllianceId, _battleInfo.InitParam.OptionalEnemyName);

            // The result is completed by the window's START_BACKGROUND_EFFECT event rather than
            // when the window closes, so the next phase can begin while the window is still open.
            // The window object is destroyed in its own close callback.
            var result = new AnimationResult();

            _battleOpeningWindow.Open((eventName) =>
            {
                if ("FIRST_ATTACKER".Equals(eventName))
                {
                    // At the FIRST_ATTACKER event, the attacker banner is chosen by comparing the
                    // attacking side's user id with the self user.
                    var isSelfFirst = _battleInfo.IsSelfUser(_battleInfo.AttackingSide.UserId);
                    _battleOpeningWindow.ShowAttackerSide(isSelfFirst);
                }
                if ("START_BACKGROUND_EFFECT".Equals(eventName))
                {
                    result.Done();
                }
            }, () =>
            {
                UnityEngine.Object.Destroy(_battleOpeningWindow.CachedGameObject);
            });

            return result;
        }

        public AnimationResult StartBackgroundEffect()
        {
            var result = new AnimationResult();

            // A null or empty BgmName in the init parameters falls back to the default battle BGM.
            var bgmName = !string.IsNullOrEmpty(_battleInfo.InitParam.BgmName) ? _battleInfo.InitParam.BgmName : DEFAULT_BATTLE_BGM_NAME;
            GameAudioManager.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, bgmName, stopPreviousBGM: true);

            // 背景から演出を開始する
            _bgCameraAnimatorHandler.Play(_Trigger.Show.ToString(), (string eventName) =>
            {
                // Events in the camera animation reveal the battle UI and then the guardians. The
                // deck cards are shown only when the camera animation completes.
                if ("SHOW_BATTLE_UI".Equals(eventName))
                {
                    _ShowBattleUI();
                }
                if ("SHOW_GUARDIAN".Equals(eventName))
                {
                    _ShowGuardian();
                }
            }, () =>
            {
                _selfDeckContainer.ShowCard();
                _opponentDeckContainer.ShowCard();
            }, false);

            // バトル名・バトル名サブ演出
            _backgroundNameContainer.Show(_battleInfo.InitParam.BattleName, _battleInfo.InitParam.BattleSubName, () =>
            {
                // The phase is not done when the camera animation ends. It completes only after
                // the battle name display closes and the tutorial step in _EndBackgroundEffect
                // calls back.
                UnityEngine.Object.Destroy(_backgroundNameContainer.CachedGameObject);
                _EndBackgroundEffect(result);
            });

            return result;
        }

        /// <summary>
        /// Clears the battle-init touch guard so the tutorial for the end of the background scroll
        /// can take input. Once that tutorial calls back, it sets the guard again and only then
        /// completes the phase.
        /// </summary>
        private void _EndBackgroundEffect(AnimationResult result)
        {
            // 背景スクロールの位置が確定したのでガードを剥がして UI をフィルタさせる
            GameSingleton<TouchGuardManager>.Instance.Clear(BATTLE_INIT_TOUCH_GUARD_KEY);

            _battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleEndBackgroundScroll, triggerParamId: 0, callback: () =>
            {
                // チュートリアルの初期カード有効化演出の邪魔をさせない
                GameSingleton<TouchGuardManager>.Instance.Guard(BATTLE_INIT_TOUCH_GUARD_KEY);

                result.Done();
            });

        }

        public AnimationResult StartDuelEffect()
        {
            var result = new AnimationResult();

            // The result is completed and the title container destroyed in its close callback. The
            // menu and HUD are shown right away, alongside the title animation rather than after
            // it.
            _openingTitleContainer.Open(() =>
            {
                result.Done();
                UnityEngine.Object.Destroy(_openingTitleContainer.CachedGameObject);
            });

            _ShowEffectConcurrentlyWithDuelEffect();

            return result;
        }

        /// <summary>
        /// Skips the opening window and camera animation: it destroys the window, fires the UI and
        /// guardian triggers directly and returns a finished result. It does not start the BGM,
        /// show the battle name, clear the touch guard or show deck cards.
        /// </summary>
        public AnimationResult DebugStartBackgroundEffect()
        {
            UnityEngine.Object.Destroy(_battleOpeningWindow.CachedGameObject);
            _ShowBattleUI();
            _ShowGuardian();
            var result = new AnimationResult();
            result.Done();
            return result;
        }

        /// <summary>
        /// Shows the duel-phase HUD without the title animation and leaves the title container in
        /// place.
        /// </summary>
        public AnimationResult DebugStartDuelEffect()
        {
            _ShowEffectConcurrentlyWithDuelEffect();
            var result = new AnimationResult();
            result.Done();
            return result;
        }

        private void _ShowBattleUI()
        {
            // Triggers are fired without waiting for their animations to finish, so all six
            // containers animate together.
            _backgroundFieldAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _selfDeckContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _opponentDeckContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _selfManaIconContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _opponentManaIconContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _turnEndContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
        }

        private void _ShowGuardian()
        {
            _selfFrameContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _opponentFrameContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _selfLifeContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _opponentLifeContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _selfGuardianContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
            _opponentGuardianContainerAnimatorHandler.Play(_Trigger.Start.ToString(), isCheckAnimationFinished: false);
        }

        /// <summary>
        /// 対人演出と同時に出す表示系を出す
        /// </summary>
        private void _ShowEffectConcurrentlyWithDuelEffect()
        {
            // The menu button depends on HasMenu, and the battle log button is skipped in
            // tutorials. The mana icons and turn-end button are always shown.
            if (_battleInfo.InitParam.HasMenu)
            {
                _battleUI.GetMenuController().ShowMenuButton();
            }
            if (!_battleInfo.InitParam.IsTutorial)
            {
                _battleUI.GetBattleLogController().ShowBattleLogButton();
            }
            _selfManaIconContainer.Show();
            _opponentManaIconContainer.Show();
            _turnEndContainer.Show();
        }
    }
}

/*
 * Plays the scenario animation and links the HUD to it. Initialize subscribes handlers to the main
 * container and HUD events, then initializes both. StartScenario picks the animation ID, starts
 * playback, logs the start and makes the back key press the skip button. While a scenario plays
 * the skip button is visible, and while a touch group plays the tap icon is hidden. Screen taps
 * end the current group, and the scenario's end moves the state machine to "result".
 */
namespace Mana.GameComponent.Scenario.Controller
{
    using Common;
    using UI.Main;
    using System;
    using Mana.GameComponent.Common.Sound;
    using Framework.GameComponent;
    using Mana.GameComponent.Common.UI.BackKey;
    using Model.AnalysisLog;
    using Tutorial;
    using UnityEngine;

    /// <summary>
    /// シナリオ遷移の描画
    /// </summary>
    public class ScenarioTransitionController : GameBehaviour
    {
        /// <summary> base_001のシナリオが出る </summary>
        private const uint _DEFAULT_SCENARIO_ID = 9001002;

        /// <summary> チュートリアルスキップのdetail </summary>
        private const int _TUTORIAL_SKIP_DETAIL = 999;

        /// <summary>メインコンテナ</summary>
        [SerializeField]
        private ScenarioMainContainer _mainContainer;

        /// <summary>HUDコンテナ</summary>
        [SerializeField]
        private HudContainer _hudContainer;

        /// <summary>ルートになるシーンコントローラー</summary>
        private ScenarioSceneController _rootController;

        /// <summary>シナリオシーン終了の際の呼び出しコールバック</summary>
        private Action _endCallback;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="rootController">シーンのルートのコントローラ</param>
        public void Initialize(ScenarioSceneController rootController)
        {
            _rootController = rootController;
            _mainContainer.onScenarioPlayingChanged += ChangeSkipButton;
            _mainContainer.onTouchGroupPlayingChanged += ChangeTapIcon;
            _mainContainer.onScenarioEnded += EndScenario;
            _hudContainer.onScreenClicked += EndCurrentGroup;
            _hudContainer.onSkipClicked += SkipScenario;

            _mainContainer.Initialize();
            _hudContainer.Initialize();
        }

        /// <summary>
        /// シナリオの再生開始
        /// </summary>
        public void StartScenario()
        {
            // シナリオの取得
            var parameter = _rootController.ScenarioSceneParam;
            // An ID of 0 in the scene parameter means none was given, so _DEFAULT_SCENARIO_ID is
            // played instead.
            var animationId = (parameter.ScenarioAnimationId != 0) ? parameter.ScenarioAnimationId : _DEFAULT_SCENARIO_ID; // デフォルトは_DEFAULT_SCENARIO_ID
            var animationModels = _rootController.ServiceManager.ScenarioAnimationRepository.CreateByAnimationId(animationId);
            // 再生開始
            _mainContainer.StartToPlay(animationModels);

            // ログ
            AnalysisLogManager.Enqueue(AnalysisLog_SCENARIO_START.Create(parameter.StoryStage));
            // SendQueued is called right after queuing, so the start log goes out with whatever
            // else is already queued.
            AnalysisLogManager.SendQueued();

            // 戻るキー追加
            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_hudContainer.ClickSkipButton);
        }

        public void ChangeSkipButton(bool isPlaying)
        {
            _hudContainer.SetSkipButtonActive(isPlaying);
        }

        public void ChangeTapIcon(bool isPlaying)
        {
            // The flag is inverted: the tap icon shows only while no touch group is playing.
            _hudContainer.SetTapIconActive(!isPlaying);
        }

        public void EndScenario()
        {
            // This is the only path in these classes from playback to the result state.
            _rootController.ManaStateMachine.Goto("result");
        }

        /// <summary>
        /// 現在のグループを終了する
        /// </summary>
        public void EndCurrentGroup()
        {
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_page_1");
            _mainContainer.EndCurrentGroup();
        }

        /// <summary>
        /// シナリオをスキップする
        /// </summary>
        public void SkipScenario()
        {
            // The back key stack set in StartScenario is cleared before skipping.
            GameSingleton<BackKeyManager>.Instance.ClearBackKeyStack();
            _mainContainer.Skip();

            // チュートリアル時はスキップログを送信しとく
            if (_rootController.ScenarioSceneParam.IsTutorial)
            {
                // Only in tutorial mode, the skip is recorded as step detail _TUTORIAL_SKIP_DETAIL
                // (999).
                GameSingleton<TutorialManager>.Instance.EnqueueCurrentTutorialStepDetail(_TUTORIAL_SKIP_DETAIL);
            }
        }
    }
}

/*
 * Starts the casual scene. After base initialization it plays the practice BGM, then initializes
 * the child ManaStateMachine and moves it to its "init" state.
 */
using TeldaRel;

namespace Mana.Scene {
	using GameComponent.Common;
	using GameComponent.Common.Sound;

    /// <summary>
    /// Casualシーンのルート
    /// </summary>
    public class CasualRoot : SceneRoot
    {
        protected override void _Initialize()
        {
            base._Initialize();

            Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_practice");

            var stateMachine = GetComponentInChildren<ManaStateMachine>();
            stateMachine.Initialize();
            stateMachine.Goto("init");
        }
    }
}

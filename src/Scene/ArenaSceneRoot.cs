/*
 * Starts the arena scene. After base initialization it plays the arena menu BGM, then initializes
 * the child ManaStateMachine and sends it to its "init" state.
 */
using TeldaRel;

namespace Mana.Scene {
    using GameComponent.Common;
    using GameComponent.Common.Sound;

    /// <summary>
    /// Arenaシーンのルート
    /// </summary>
    public class ArenaSceneRoot : SceneRoot
    {
        protected override void _Initialize()
        {
            base._Initialize();

            Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_menu_arena");

            var stateMachine = GetComponentInChildren<ManaStateMachine>();
            stateMachine.Initialize();
            stateMachine.Goto("init");
        }
    }
}

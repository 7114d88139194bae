namespace Mana.Scene {
	using GameComponent.Common;

    /// <summary>
    /// Scenarioシーンのルート
    /// </summary>
    public class ScenarioRoot : SceneRoot
    {
        /// <summary>
        /// Base initialization runs before the state machine starts; "init" (ScenarioStateInit) initializes the
        /// scene controller with the state machine, then goes to "main", whose scenario plays its own music.
        /// </summary>
        protected override void _Initialize()
        {
            base._Initialize();

            var stateMachine = GetComponentInChildren<ManaStateMachine>();
            stateMachine.Initialize();
            stateMachine.Goto("init");
        }
    }
}

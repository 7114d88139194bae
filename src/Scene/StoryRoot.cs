namespace Mana.Scene {
	using GameComponent.Common;

    /// <summary>
    /// Storyシーンのルート
    /// </summary>
    public class StoryRoot : SceneRoot
    {
        /// <summary>
        /// Base initialization runs before the state machine starts; "init" (StoryStateInit) initializes the scene
        /// controller, which plays the story music itself.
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

/*
 * Story scene entry state "init": its coroutine initializes the scene controller singleton, then
 * jumps straight to the "main" state without yielding a frame.
 */
using System.Collections;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Story.Controller;

namespace Mana.GameComponent.Story
{
    public class StoryStateInit : ManaState
    {
        public StoryStateInit()
        {
            stateName = "init";
        }

        protected override IEnumerator _Coroutine()
        {
            SceneSingleton<StorySceneController>.Instance.Initialize();
            StateMachine.Goto("main");
            yield break;
        }
    }
}

/*
 * Story scene state "main", the one "init" jumps to; its coroutine ends at once, so the state
 * itself does no work while active.
 */
using System.Collections;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Story.Controller;

namespace Mana.GameComponent.Story
{
    public class StoryStateMain : ManaState
    {
        public StoryStateMain()
        {
            stateName = "main";
        }

        protected override IEnumerator _Coroutine()
        {
            yield break;
        }
    }
}

/*
 * State registered as "main", the state CasualStateInit switches to; its coroutine ends at once
 * without doing anything.
 */
using System.Collections;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Story
{
    public class CasualStateMain : ManaState
    {
        public CasualStateMain()
        {
            stateName = "main";
        }

        override protected IEnumerator _Coroutine()
        {
            yield break;
        }

    }

}

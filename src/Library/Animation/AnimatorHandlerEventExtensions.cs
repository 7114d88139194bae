using System;

namespace Mana.Library.Animation
{
    /// <summary>
    /// The Play overloads whose second argument receives the animation events by name. They are
    /// extensions so that a call passing null for that argument still picks the Action overloads.
    /// </summary>
    public static class AnimatorHandlerEventExtensions
    {
        public static void Play(this AnimatorHandler handler, string animationName, Action<string> eventCallback, bool isCheckAnimationFinished = true)
        {
            handler.PlayWithEvents(animationName, eventCallback, null, isCheckAnimationFinished);
        }

        public static void Play(this AnimatorHandler handler, string animationName, Action<string> eventCallback, Action endCallback, bool isCheckAnimationFinished = true)
        {
            handler.PlayWithEvents(animationName, eventCallback, endCallback, isCheckAnimationFinished);
        }
    }
}

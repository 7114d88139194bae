using System;

namespace Mana
{
    /// <summary>
    /// The Play overloads whose second argument receives the animation events by name (onUpdate)
    /// and whose third is called when the state has finished (onFinish). They are extensions, in
    /// the root namespace so that every Mana file sees them, and a call passing null for the
    /// second argument still picks the AnimatorHandler's own Action overloads.
    /// </summary>
    public static class AnimatorHandlerEventExtensions
    {
        public static void Play(this Mana.Library.Animation.AnimatorHandler handler, string animationName, Action<string> onUpdate = null, Action onFinish = null, bool isCheckAnimationFinished = true)
        {
            handler.PlayWithEvents(animationName, onUpdate, onFinish, isCheckAnimationFinished);
        }
    }
}

using System;

namespace Mana.Library.Animation
{
    /// <summary>
    /// Animator handler of a whole screen: fades it in with the "In" state and out with "Out".
    /// </summary>
    public class ScreenAnimatorHandler : AnimatorHandler
    {
        public const string FadeInAnimationName = "In";
        public const string FadeOutAnimationName = "Out";

        public void PlayFadeInAnimation(Action nextCallback = null, Action endCallback = null, bool isCheckAnimationFinished = true)
        {
            Play(FadeInAnimationName, nextCallback, endCallback, isCheckAnimationFinished);
        }

        public void PlayFadeOutAnimation(Action nextCallback = null, Action endCallback = null, bool isCheckAnimationFinished = true)
        {
            Play(FadeOutAnimationName, nextCallback, endCallback, isCheckAnimationFinished);
        }
    }
}

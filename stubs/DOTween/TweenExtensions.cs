// Stand-in for DOTween's TweenExtensions.Kill (DG.Tweening, not rebuilt): an extension, so a tween field that was never set can be killed, as DOTween allows.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>
        /// Stops the tween (completing it first when asked); nothing happens for a null or already killed tween.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.KillTween(complete);
            }
        }
    }
}
